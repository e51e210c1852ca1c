using FenraNo.CustomControls;
using FenraNo.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Property Service Klasse für die Logik des Verbindens von Controls durch einen Pfeil
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class SiCConnectorService
    {

        #region AttachableDependencyProperties
        /// <summary>
        /// Private statische Dictionary die zu einer Property Id (key) eine Liste der Controls enthält die die gleiche Id über SourceId hinterlegt haben.
        /// </summary>
        private static Dictionary<object, List<FrameworkElement>> _targets;

        /// <summary>
        /// Private statische Dictionary die zu einer Property Id (key) eine Liste der Controls enthält die die gleiche Id über TargetId hinterlegt haben.
        /// </summary>
        private static Dictionary<object, List<FrameworkElement>> _sources;


        /// <summary>
        /// Gibt die Eigenschaft IsConnected zurück, die betimmt ob ein Element als Source für ein Target verwendet werden soll.
        /// </summary>
        public static readonly DependencyProperty IsConnectedProperty =
           DependencyProperty.RegisterAttached("IsConnected", typeof(bool), typeof(SiCConnectorService), new FrameworkPropertyMetadata(false, IsConnectedPropertyChanged));

        /// <summary>
        /// Gibt einen Wert zurück der festlegt, ob es eine Verbindung von einem <seealso cref="SiCConnector"/> zu einem Control geben soll.
        /// <para/>
        /// Wenn True dann wird zu einem <seealso cref="SiCConnector"/> mit dementsprechender <seealso cref="TargetIdProperty"/> eine direkte Verbindung gezeichnet,
        /// dafür muss auch das entsprechende Control eine <seealso cref="SourceIdProperty"/> mit derselben Id haben.
        /// <para/>
        /// <example>
        /// Im folgenden wird das verwenden der <seealso cref="SourceIdProperty"/> anhand eines Beispiels erläutert. 
        /// Man will einen horizontalen Slider mit einem <seealso cref="SiCConnector"/> verbinden, da man keine Animation verwenden möchte.
        /// <para/>
        /// Zuerst muss der Slider und der SiCConnector definiert werden, um dann mittels <seealso cref="SourceIdProperty"/> und <seealso cref="TargetIdProperty"/> zu verbinden: <br/>
        /// <code>
        ///     &lt;Grid&gt;
        ///         &lt;Slider siConn:SiCConnectorService.IsConnected="True" 
        ///                      siConn:SiCConnectorService.SourceId="10" <br/>
        ///                      Width="200" 
        ///                      Height="20" 
        ///                      Maximum="100"  
        ///                      Name="slConnector" 
        ///                      Value="10" 
        ///                      HorizontalAlignment="Center" 
        ///                      VerticalAlignment="Center"/&gt;
        ///             
        ///         &lt;SiConnector siConn:SiCConnectorService.TargetId="10" /&gt;
        ///     &lt;Grid&gt;
        /// </code>
        /// </example>
        /// <para/>
        /// Sollte es mehrere verschiedene Connectoren (<seealso cref="SiCConnector"/>) mit derselben <seealso cref="TargetIdProperty"/> geben und sind mehrere Elemente mit derselben <seealso cref="SourceIdProperty"/> definiert, wird von den Controls mit der 
        /// entsprechenden <seealso cref="SourceIdProperty"/> über die IsConnected-Property entschieden welches Control der Pfeil von einem <seealso cref="SiCConnector"/> letztendlich verwenden soll.
        /// <para/>
        /// <example>
        /// Im folgenden wird der Gebrauch von mehreren Source- und Target-Elementen anhand des folgenden Beispiels erklärt: Es soll zwischen zwei horizontalen Slidern mittels zwei <seealso cref="SiCConnector"/> (Pfeile) gewechselt werden können.
        /// <para/>
        /// Zuerst muss wieder der Slider und die <seealso cref="SiCConnector"/> definiert werden: <br/>
        /// <code>
        /// &lt;Grid&gt;
        ///     &lt;Slider siConn:SiCConnectorService.IsConnected="False" 
        ///                  siConn:SiCConnectorService.SourceId="10" 
        ///                  Width="200" 
        ///                  Height="20" 
        ///                  Maximum="100" 
        ///                  Name="slConnector01" 
        ///                  Value="10" 
        ///                  HorizontalAlignment="Center" 
        ///                  VerticalAlignment="Top" 
        ///                  Margin="0 25"/&gt;
        ///         
        ///     &lt;Slider siConn:SiCConnectorService.IsConnected="True" 
        ///             siConn:SiCConnectorService.SourceId="10" 
        ///             Width="200" 
        ///             Height="20" 
        ///             Maximum="100" 
        ///             Name="slConnector02" 
        ///             Value="60" 
        ///             HorizontalAlignment="Center" 
        ///             VerticalAlignment="Bottom" 
        ///             Margin="0 25"/&gt;
        ///             
        ///     &lt;siConn:SiCConnector siConn:SiCConnectorService.TargetId="10" /&gt;
        /// &lt;Grid&gt;
        /// </code>
        /// <para/>
        /// Wie man erkennen kann haben die beiden Slider (slConnector01 und slConnector02) dieselbe <seealso cref="SourceIdProperty"/> definiert, was im Prinzip bedeutet dass <u>ein</u> Element mit dieser ID verbunden werden muss.
        /// In diesem Fall muss die IsConnected-Property entsprechend gesetzt werden--> Sie bestimmt welcher Slider dann letztendlich angezeigt wird.
        /// <para/>
        /// </example>
        /// </summary>
        public static readonly DependencyProperty TargetIdProperty =
            DependencyProperty.RegisterAttached("TargetId", typeof(object), typeof(SiCConnectorService), new FrameworkPropertyMetadata(null, TargetIdPropertyChanged));

        /// <summary>
        /// Gibt einen Wert zurück der festlegt, ob es eine Verbindung von einem Control zu einem <seealso cref="SiCConnector"/> geben soll.
        /// <para/>
        /// Wenn dem Control hier ein Wert zugewiesen wird, dann sucht die <seealso cref="SiCConnectorService"/> nach einem <seealso cref="SiCConnector"/> dessen <seealso cref="TargetIdProperty"/> dieselbe Id haben.
        /// Sobald ein solcher gefunden wird, wird von diesem eine Verbindung zu dieses Control gezeichnet. 
        /// <para/>
        /// <example>
        /// Im folgenden wird das verwenden der <seealso cref="SourceIdProperty"/> anhand eines Beispiels erläutert. 
        /// Man will einen horizontalen Slider mit einem <seealso cref="SiCConnector"/> verbinden, da man keine Animation verwenden möchte.
        /// <para/>
        /// Zuerst muss der Slider und der SiCConnector definiert werden, um dann mittels <seealso cref="SourceIdProperty"/> und <seealso cref="TargetIdProperty"/> zu verbinden: <br/>
        /// 
        /// <code>
        ///     &lt;Grid&gt;
        ///         &lt;Slider siConn:SiCConnectorService.IsConnected="True" 
        ///                      siConn:SiCConnectorService.SourceId="10" <br/>
        ///                      Width="200" 
        ///                      Height="20" 
        ///                      Maximum="100"  
        ///                      Name="slConnector" 
        ///                      Value="10" 
        ///                      HorizontalAlignment="Center" 
        ///                      VerticalAlignment="Center"/&gt;
        ///             
        ///         &lt;SiConnector siConn:SiCConnectorService.TargetId="10" /&gt;
        ///     &lt;Grid&gt;
        /// </code>
        /// </example>
        /// <para/>
        /// Sollten mehrere Elemente mit derselben <seealso cref="SourceIdProperty"/> definiert sein, so wird über die Eigenschaft <seealso cref="IsConnectedProperty"/> bestimmt welches Element letztendlich verwendet werden soll.
        /// </summary>
        public static readonly DependencyProperty SourceIdProperty =
            DependencyProperty.RegisterAttached("SourceId", typeof(object), typeof(SiCConnectorService), new FrameworkPropertyMetadata(null, SourceIdPropertyChanged));


        /// <summary>
        /// Gibt einen Wert zurück, der festlegt, ob das FrameworkElement als Source mit einem möglichen Target verbunden ist.
        /// In diesem Fall zeigt das Target visuell (z.B. durch einen Pfeil oder Nubsi) auf dieses Source-Element. 
        /// Wenn nur eine passende Source gesetzt wurde, dann ist dieser Wert standardmäßig auf True, ansonsten False.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [System.ComponentModel.Category("Evvovik")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [System.ComponentModel.Description("Gibt einen Wert zurück, der festlegt, ob das FrameworkElement als Source mit einem möglichen Target verbunden ist. In diesem Fall zeigt das Target visuell (z.B. durch einen Pfeil oder Nubsi) auf dieses Source-Element. Wenn nur eine passende Source gesetzt wurde, dann ist dieser Wert standardmäßig auf True, ansonsten False.")]
        public static bool GetIsConnected(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsConnectedProperty);
        }

        
        /// <summary>
        /// Legt fest ob der Pfeil des <seealso cref="SiCConnector"/> auf dieses Control zeigen soll.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Der Wert, der festlegt ob das Control mit dem <seealso cref="SiCConnector"/> verbunden wird.</param>
        public static void SetIsConnected(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsConnectedProperty, value);
        }

        
        /// <summary>
        /// Wird aufgerufen wenn sich IsConnected ändert und führt bei Bedarf die Verbindung aus.
        /// Triggert allerdings auch mehrfach, wenn mehrere Elemente mit z.B. <seealso cref="SourceIdProperty"/> getrennt
        /// und anderen verbunden werden und schränkt deshalb nicht die Performance ein.
        /// </summary>
        /// <param name="sender">Das Control</param>
        /// <param name="args">Objekt, das die Änderung und die Aktivierung beinhaltet</param>
        private static void IsConnectedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // A non-FrameworkElement sender or a null new value is ignored; since the property is
            // a non-nullable bool, the null check never filters anything in practice.
            FrameworkElement element = sender as FrameworkElement;

            if (element != null && args.NewValue != null)
            {
                // aktualisiere die Verbindung
                object id = element.GetValue(SourceIdProperty);

                // An element without a SourceId is not registered in _sources, so toggling
                // IsConnected on it has nothing to refresh.
                if (id != null)
                {
                    // Re-running the selection for this id lets a change of IsConnected move every
                    // target with the same id to the newly chosen source.
                    InvalidateConnection(id);
                }
            }
        }

        /// <summary>
        /// Ermittelt die ID des Targets.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [System.ComponentModel.Description("Gibt einen Wert zurück, der eine ID für das Target-Element festlegt, welches auf ein anderes Source-Element zeigen soll (z.B. durch einen Pfeil oder Nubsi). Das Target-Element muss das Interface SiIConnectorControl implementieren.")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [System.ComponentModel.Category("Evvovik")]
        public static object GetTargetId(FrameworkElement obj)
        {
            return obj.GetValue(TargetIdProperty);
        }

        /// <summary>
        /// Setzt eine neue ID für das Target auf dem TargetId-Control.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Die ID für den Anschluss</param>
        public static void SetTargetId(UIElement obj, object value)
        {
            obj.SetValue(TargetIdProperty, value);
        }

        /// <summary>
        /// Wird aufgerufen wenn sich die Target-Id ändert und fügt ein Element der Dictionary hinzu.
        /// Triggert allerdings auch mehrfach, wenn mehrere Elemente mit z.B. <seealso cref="SourceIdProperty"/> getrennt
        /// und anderen verbunden werden und schränkt deshalb nicht die Performance ein.
        /// </summary>
        /// <param name="sender">Das Control</param>
        /// <param name="args">Objekt, das die Änderung und die TargetId beinhaltet</param>
        private static void TargetIdPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement target = sender as FrameworkElement;

            // A null TargetId is ignored, so clearing the property neither registers nor removes
            // the element; removal happens on Unloaded or when the id changes to another value.
            if (target != null && args.NewValue != null)
            {
                RemoveFromId(_targets, args.OldValue, target);
                // Initialisiere die Liste falls noch keine Liste mit dieser Id vorhanden ist
                if (!_targets.ContainsKey(args.NewValue))
                {
                    // The list is filled before being stored under the id, so the dictionary never
                    // holds an empty list for a live id.
                    List<FrameworkElement> targetList = new List<FrameworkElement>();
                    AddConnector(target, targetList);
                    _targets.Add(args.NewValue, targetList);
                }
                else
                {
                    // ansonsten: füge nur komponenten hinzu
                    AddConnector(target, _targets[args.NewValue]);
                }


                // aktualisiere die Verbindung
                InvalidateConnection(args.NewValue);
            }
        }



        /// <summary>
        /// Gibt den Wert der <seealso cref="SourceIdProperty"/> zurück. 
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [System.ComponentModel.Description("Gibt einen Wert zurück, der eine ID für das Source-Element festlegt, auf das ein Target-Element zeigen soll (z.B. durch einen Pfeil oder Nubsi). Es darf mehrere Element mit derselben SourceID geben. Jedes Source-Element mit derselben SourceId ist ein potentielles Element auf das ein Element mit derselben TargetId zeigt (z.B. durch einen Pfeil oder Nubsi). Sobald mehrere Source-Elemente mit derselben Id definiert sind, entscheidet die Property IsConnected darüber auf welches Source-Element gezeigt werden soll.")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [System.ComponentModel.Category("Evvovik")]
        public static object GetSourceId(FrameworkElement obj)
        {
            return obj.GetValue(SourceIdProperty);
        }

        /// <summary>
        /// Fügt den gegebenen Wert der internen <seealso cref="SourceIdProperty"/> hinzu.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Der Wert der SourceId</param>
        public static void SetSourceId(FrameworkElement obj, object value)
        {
            obj.SetValue(SourceIdProperty, value);
        }

        /// <summary>
        /// Wird aufgerufen wenn sich die Source-Id ändert und fügt ein Element der Dictionary hinzu. 
        /// Triggert allerdings auch mehrfach, wenn mehrere Elemente mit z.B. <seealso cref="SourceIdProperty"/> getrennt
        /// und anderen verbunden werden und schränkt deshalb nicht die Performance ein.
        /// </summary>
        /// <param name="sender">Das Control</param>
        /// <param name="args">Objekt, das die Änderung und die SourceId beinhaltet</param>
        private static void SourceIdPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The same null rule applies as for targets: setting SourceId back to null leaves the
            // element listed under its previous id.
            FrameworkElement source = sender as FrameworkElement;

            if (source != null && args.NewValue != null)
            {
                RemoveFromId(_sources, args.OldValue, source);
                // Initialisiere die Liste falls noch keine Liste mit dieser Id vorhanden ist
                if (!_sources.ContainsKey(args.NewValue))
                {
                    List<FrameworkElement> sourceList = new List<FrameworkElement>();
                    AddConnector(source, sourceList);
                    _sources.Add(args.NewValue, sourceList);
                }
                else
                {
                    // ansonsten: füge nur komponenten hinzu
                    AddConnector(source, _sources[args.NewValue]);
                }


                // aktualisiere die Verbindung
                InvalidateConnection(args.NewValue);
            }
        }
        #endregion


        /// <summary>
        /// Statischer Konstruktor zur Initialisierung der Dictionaries und des ScrollViewer-Events
        /// </summary>
        static SiCConnectorService()
        {
            // registriere die Dictionaries
            _targets = new Dictionary<object, List<FrameworkElement>>();
            // Both dictionaries are static and shared by every window on this thread, keyed by the
            // id object's own equality, so "10" as a string and 10 as an int are different ids.
            _sources = new Dictionary<object, List<FrameworkElement>>();

            // registriere das Event für den Scrollviewer
            EventManager.RegisterClassHandler(typeof(ScrollViewer), ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(ScrollViewer_ScrollChanged), true);
        }


        /// <summary>
        /// fügt einen Connector hinzu
        /// </summary>
        /// <param name="connector">Hinzuzufügender Connector</param>
        /// <param name="connectorList">Liste der Connectoren</param>
        private static void AddConnector(FrameworkElement connector, List<FrameworkElement> connectorList)
        {
            // Duplicates are skipped so that the event handlers below are attached only once per
            // element and list.
            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
                
                // The element's type, not which dictionary it is being added to, decides whether
                // target or source handlers are attached.
                if(connector as SiIConnectorTarget != null) // falls der Connector Teil des Targetlistes ist
                {
                    // Targets refresh their arrow point when they load or resize, because
                    // PointFromScreen depends on their current layout.
                    connector.Loaded += Target_Loaded;
                    connector.SizeChanged += Target_SizeChanged;
                }
                else // falls es sich um ein potentiell gesuchtes Source-Element handelt
                {
                    connector.Loaded += Source_Loaded;
                    connector.SizeChanged += Source_SizeChanged;
                }

                // falls das Element aus der Visual-Hierarchie genommen wird, soll es auch aus der Liste genommen werden
                connector.Unloaded += Connector_Unloaded;
            }
        }

        /// <summary>
        /// Entfernt einen Connector aus der Liste einer einzelnen Id
        /// </summary>
        private static void RemoveFromId(Dictionary<object, List<FrameworkElement>> connectors, object id, FrameworkElement connector)
        {
            List<FrameworkElement> connectorList;

            if (id != null && connectors.TryGetValue(id, out connectorList) && connectorList.Remove(connector))
            {
                if (connectorList.Count == 0)
                {
                    connectors.Remove(id);
                }

                connector.Loaded -= Target_Loaded;
                connector.SizeChanged -= Target_SizeChanged;
                connector.Loaded -= Source_Loaded;
                connector.SizeChanged -= Source_SizeChanged;
                connector.Unloaded -= Connector_Unloaded;
            }
        }

        /// <summary>
        /// Entferne einen Connector
        /// </summary>
        /// <param name="connector">Zu entfernender Connector</param>
        /// <param name="isTarget">Gibt an, ob es sich dabei um einen ConnectorTarget handelt</param>
        private static void RemoveConnector(FrameworkElement connector, bool isTarget = true)
        {
            // Keys are collected first and removed afterwards, because removing from a Dictionary
            // while enumerating it throws InvalidOperationException.
            List<object> idsToRemove = new List<object>();

            // Targets are the default; passing false switches the search to the source dictionary.
            Dictionary<object, List<FrameworkElement>> listToRemove = _targets;

            if (!isTarget)
            {
                listToRemove = _sources;
            }

            // suche nach der id von dem gegebenen connector und lösche diese aus der liste
            foreach (KeyValuePair<object, List<FrameworkElement>> keyValuePair in listToRemove)
            {
                // One element can appear under several ids, so every list is searched rather than
                // stopping at the first match.
                if (keyValuePair.Value.Contains(connector))
                {
                    keyValuePair.Value.Remove(connector);

                    // falls keine elemente mehr in der liste drin sind, muss man diese rausnehmen
                    if (keyValuePair.Value.Count == 0)
                    {
                        // An id whose last element has gone is dropped, so InvalidateConnection
                        // sees it as unused until a new element registers it again.
                        idsToRemove.Add(keyValuePair.Key);
                    }
                }
            }

            // entferne die liste
            foreach (object id in idsToRemove)
            {
                listToRemove.Remove(id);
            }
        }

        /// <summary>
        /// Methode um die Verbindung für die Connector mit der entsprechenden id zu erneuern
        /// </summary>
        /// <param name="id">Die ID der Connectoren</param>
        private static void InvalidateConnection(object id)
        {
            // falls diese id bereits benutzt wird
            if (_targets.ContainsKey(id) && _sources.ContainsKey(id))
            {
                // Nothing happens unless the id has at least one target and at least one source.
                List<FrameworkElement> targetConnectors = _targets[id];
                List<FrameworkElement> sourceConnectors = _sources[id];
                FrameworkElement sourceElement = null;

                // falls nur eine source id gesetzt ist, nimmt man die
                if (sourceConnectors.Count == 1)
                {
                    // With exactly one source, IsConnected is not consulted, so a single source is
                    // used even if IsConnected is false.
                    sourceElement = sourceConnectors[0];
                }
                // falls mehrere ids gesetzt sind, muss man bestimmen welche die Richtige ist
                else if (sourceConnectors.Count > 1)
                {
                    // With several sources, the last one in the list with IsConnected true wins;
                    // if none is true, sourceElement stays null and the targets keep their
                    // previous point.
                    foreach (FrameworkElement connectorElement in sourceConnectors)
                    {
                        object isConnected = connectorElement.GetValue(IsConnectedProperty);

                        if (isConnected is bool && (bool)isConnected)
                        {
                            sourceElement = connectorElement;
                        }
                    }
                }

                if (sourceElement != null)
                {
                    // Every target with this id is pointed at the same source element.
                    foreach (FrameworkElement targetConnector in targetConnectors)
                    {
                        Connect(targetConnector, sourceElement);
                    }
                }
            }
        }

        /// <summary>
        /// Methode um die Verbindung für sämtliche Elemente mit der gegebenen id zu erneuern
        /// </summary>
        /// <param name="connector">Connector, für welchen die Id aktualisier werd soll</param>
        /// <param name="isTarget">Gibt an, ob die gegebene id für ein Target-Element ist, ansonsten ist sie für ein Source-Element gedacht</param>
        private static void InvalidateConnection(FrameworkElement connector, bool isTarget=true)
        {
            // Loaded and SizeChanged handlers pass true for targets and false for sources to
            // choose which dictionary to search.
            Dictionary<object, List<FrameworkElement>> invalidateList = _targets;

            // falls das gegebenen Element für ein Source-Element ist --> ändere die invalidate-Liste
            if (!isTarget)
            {
                invalidateList = _sources;
            }

            if (connector != null)
            {
                // falls der gegebene Connector Bestandteil der Connector-Liste mit id ist, ruft man die InvalidateConnection-Methode auf
                foreach (KeyValuePair<object, List<FrameworkElement>> keyValuePair in invalidateList)
                {
                    // Every id that lists this element is refreshed, not only the first match.
                    if (keyValuePair.Value.Contains(connector))
                    {
                        // This can touch many targets per event, since each id refresh reconnects
                        // all of that id's targets.
                        InvalidateConnection(keyValuePair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Aktualisiert die Connector. Muss bspw. aufgerufen werden, wenn der Scroll-Status sich geändert hat.
        /// </summary>
        private static void InvalidateConnections()   
        {
            // Only ids that have targets are refreshed; InvalidateConnection(id) itself skips ids
            // that have no source.
            foreach (KeyValuePair<object, List<FrameworkElement>> idTargetConnectorPair in _targets)
            {
                // aktualisiere jede Connector-Listen-Id
                InvalidateConnection(idTargetConnectorPair.Key);
            }
        }

        /// <summary>
        /// Methode um den gegebenen connector mit der gegebenen Source zu verbinden.
        /// </summary>
        /// <param name="target">Target-Element welches eine Verbindung zum Source-Element hat</param>
        /// <param name="source">Source-Element welches von dem Target-Element benutzt werden soll. Kann auch vollkommen beliebig sein &amp; variieren</param>
        private static void Connect(FrameworkElement target, FrameworkElement source)
        {
            // Targets that do not implement SiIConnectorTarget are kept in the list but never
            // receive a point.
            SiIConnectorTarget connectorTarget = target as SiIConnectorTarget;
            // PresentationSource.FromVisual is null while an element is not connected to a window,
            // and PointToScreen and PointFromScreen would throw in that state, so such pairs are
            // skipped.
            PresentationSource presentationTarget = PresentationSource.FromVisual(target);
            PresentationSource presentationSource = PresentationSource.FromVisual(source);

            // falls beide Elemente angezeigt werden und das Source-Element eine Größe besitzt, können sie verbunden werden
            if (connectorTarget != null && 
                presentationTarget != null && 
                presentationSource != null 
                && source.ActualWidth != 0 
                && source.ActualHeight != 0)
            {
                // The arrow aims at the centre of the source, for example (100, 10) for a 200 x 20
                // slider.
                Point pointSource = new Point(source.ActualWidth / 2, source.ActualHeight / 2);
                // Converting through screen coordinates lets source and target sit in different
                // visual trees or windows.
                Point pointScreenSource = source.PointToScreen(pointSource);

                // The result is in the target's own coordinate space, relative to its top-left
                // corner.
                Point pointTarget = target.PointFromScreen(pointScreenSource);

                connectorTarget.ConnectorPoint = pointTarget;
            }
        }


        /// <summary>
        /// Ereignismethode die registriert wird um zu überprüfen, ob ein Element aus der Visual Hierarchie entfernt worden ist. 
        /// </summary>
        /// <param name="sender">Source-Element</param>
        /// <param name="e">Argumente</param>
        private static void Connector_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handlers are detached here and attached again when the element is loaded anew.
            FrameworkElement connectorElement = sender as FrameworkElement;

            connectorElement.Loaded -= Source_Loaded;
            connectorElement.SizeChanged -= Source_SizeChanged;
            connectorElement.Loaded -= Target_Loaded;
            connectorElement.SizeChanged -= Target_SizeChanged;
            connectorElement.Unloaded -= Connector_Unloaded;
            connectorElement.Loaded -= Connector_Reloaded;
            connectorElement.Loaded += Connector_Reloaded;

            // The element's type decides which dictionary it is removed from, matching the choice
            // made in AddConnector.
            RemoveConnector(connectorElement, connectorElement is SiIConnectorTarget);
        }

        /// <summary>
        /// Registriert ein wieder geladenes Element erneut unter seinen Ids.
        /// </summary>
        private static void Connector_Reloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement connectorElement = sender as FrameworkElement;
            connectorElement.Loaded -= Connector_Reloaded;

            object targetId = connectorElement.GetValue(TargetIdProperty);
            object sourceId = connectorElement.GetValue(SourceIdProperty);

            if (targetId != null)
            {
                TargetIdPropertyChanged(connectorElement, new DependencyPropertyChangedEventArgs(TargetIdProperty, null, targetId));
            }
            if (sourceId != null)
            {
                SourceIdPropertyChanged(connectorElement, new DependencyPropertyChangedEventArgs(SourceIdProperty, null, sourceId));
            }
        }

        /// <summary>
        /// Ereignismethode, die registriert wird um die Koordinaten zwischen Source und Target zu updaten.
        /// Evtl. nicht notwendig, wenn normale <seealso cref="ContentControl"/> verwendet werden sollen.
        /// </summary>
        /// <param name="sender">Das Target-Element</param>
        /// <param name="e">Argumente</param>
        private static void Target_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A non-FrameworkElement sender becomes null, and the overload ignores a null
            // connector.
            InvalidateConnection(sender as FrameworkElement);
        }

        /// <summary>
        /// Ereignismethode, die registriert wird um die Koordinaten zwischen Source und Target zu updaten.
        /// Evtl. nicht notwendig, wenn normale <seealso cref="ContentControl"/> verwendet werden sollen.
        /// </summary>
        /// <param name="sender">Das Source-Element</param>
        /// <param name="e">Argumente</param>
        private static void Source_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            InvalidateConnection(sender as FrameworkElement, false);
        }

        /// <summary>
        /// Ereignismethode die dazu dient die Verbindung zwischen Source und Targets wieder aufzubauen
        /// </summary>
        /// <param name="sender">Das Target-Element</param>
        /// <param name="e">Argumente</param>
        private static void Target_Loaded(object sender, RoutedEventArgs e)
        {
            InvalidateConnection(sender as FrameworkElement);
        }

        /// <summary>
        /// Ereignismethode die dazu dient den Connector wieder aufzubauen
        /// </summary>
        /// <param name="sender">Das Source-Element</param>
        /// <param name="e">Argumente</param>
        private static void Source_Loaded(object sender, RoutedEventArgs e)
        {
            InvalidateConnection(sender as FrameworkElement, false);
        }

        /// <summary>
        /// Ereignismethode die dazu dient den Connector wieder aufzubauen
        /// </summary>
        /// <param name="sender">Das ScrollViewer-Element</param>
        /// <param name="e">Argumente</param>
        private static void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scrolling moves elements without any SizeChanged or Loaded event, so every target is
            // recomputed on each ScrollChanged of any ScrollViewer in the application.
            InvalidateConnections();
        }
    }
}
