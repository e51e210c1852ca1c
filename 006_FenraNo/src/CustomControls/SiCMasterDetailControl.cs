namespace FenraNo.CustomControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.ComponentModel;
    using System.Windows.Automation.Peers;
    using System.Windows.Threading;
    using NLog;
    using FenraNo.Automation;

    /// <summary>
    /// Control, welches auf der Funktionalität der ListBox basiert und einen Header besitzt. Dies wird hauptsächlich auf Detailpages angewendet. Der Header 
    /// ist mit Bottons besetzt, welche zum Aufruf von weiterfürenden Methoden dienen. Im Body des Controls können diverse Elemente disponiert 
    /// werden.
    /// </summary>
    [TemplatePart(Name = TemplatePartNameHeader, Type = typeof(SiCMasterDetailControlHeader))]
    [TemplatePart(Name = TemplatePartNameContentExpander, Type = typeof(Expander))]
    public class SiCMasterDetailControl : ListBox
    {
        #region TemplateParts

        /// <summary>
        /// Name des TemplateParts "PART_Header".
        /// </summary>
        private const string TemplatePartNameHeader = "PART_Header";

        /// <summary>
        /// Name des TemplateParts "PART_ContentExpander".
        /// </summary>
        private const string TemplatePartNameContentExpander = "PART_ContentExpander";

        /// <summary>
        /// Instanz des TemplateParts "PART_Header".
        /// </summary>
        private SiCMasterDetailControlHeader header;

        /// <summary>
        /// Instanz des TemplateParts "PART_ContentExpander".
        /// </summary>
        private Expander contentExpander;

        /// <summary>
        /// Gets or sets Property für den Header.
        /// </summary>
        internal SiCMasterDetailControlHeader Header
        {
            get { return this.header; }
            private set { this.header = value; }
        }

        /// <summary>
        /// Gets or sets Property für den ContentExpander.
        /// </summary>
        internal Expander ContentExpander
        {
            get { return this.contentExpander; }
            private set { this.contentExpander = value; }
        }

        #endregion TemplateParts

        #region DependencyPropeties

        /// <summary>
        /// Die DependencyProperty für die ViewModelValue auf Control-Ebene.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(SiIMasterDetailControl), typeof(SiCMasterDetailControl), new FrameworkPropertyMetadata(null, DataContextPropertyChanged));

        /// <summary>
        /// Gets or sets DataContext. 
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt den DataContext, der vorzugsweise fürs Binding verwendet wird.")]
        public SiIMasterDetailControl DataContext
        {
            // This reads the typed property registered on this class, not
            // FrameworkElement.DataContext. A binding written as DataContext="{...}" in XAML
            // targets this property.
            get { return (SiIMasterDetailControl)GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Funktion, welche bei Änderung der ViewModelValuePropert ausgeführt wird.
        /// </summary>
        /// <param name="sender">Sender der PropertyChangedEvent.</param>
        /// <param name="args">Parameter des Setens.</param>
        private static void DataContextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The callback fires only for this control's own DataContext property, which is
            // registered on this type under the same name and hides the inherited
            // FrameworkElement.DataContext. Casting to ListBox reaches the inherited property, so
            // bindings in the template and in child elements see the typed context.
            SiCMasterDetailControl masterDetailControl = sender as SiCMasterDetailControl;
            ListBox listBox = sender as ListBox;

            // Both casts succeed for any instance of this class. The check only guards against the
            // callback being reached from another type.
            if (masterDetailControl != null && listBox != null)
            {
                // Pushing the value into FrameworkElement.DataContext sets it locally, so
                // inheritance from the parent stops. Setting null here stores a local null, which
                // is not the same as leaving the property unset.
                listBox.DataContext = masterDetailControl.DataContext;
            }
        }

        /// <summary>
        /// Die DependencyProperty für die HeaderItemsSourcePropert.
        /// </summary>
        public static readonly DependencyProperty HeaderItemsSourceProperty =
            DependencyProperty.Register("HeaderItemsSource", typeof(IEnumerable), typeof(SiCMasterDetailControl));

        /// <summary>
        /// Gets or sets HeaderItemsSource to set a list of header items on the master detail control.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt eine Liste mit Items für den Header. Diese werden an den SiCMasterDetailControlHeader weitergeleitet und daraus entsprechende SiCMasterDetailControlHeaderItem generiert.")]
        public IEnumerable HeaderItemsSource
        {
            get { return (IEnumerable)GetValue(HeaderItemsSourceProperty); }
            set { this.SetValue(HeaderItemsSourceProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die IsCollapsiblePropert.
        /// </summary>
        public static readonly DependencyProperty IsCollapsibleProperty =
            DependencyProperty.Register("IsCollapsible", typeof(bool), typeof(SiCMasterDetailControl), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Gets or sets IsCollapsible to set True if the user can collaps this control or not.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der angibt, ob dieses Control zugeklappt werden kann True oder nicht False." +
            "Es wird dann der entsprechende ExpandButton angezeigt True oder eben nicht False.")]
        public bool IsCollapsible
        {
            get { return (bool)GetValue(SiCMasterDetailControl.IsCollapsibleProperty); }
            set { this.SetValue(SiCMasterDetailControl.IsCollapsibleProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschafts SetFocusSwitch.
        /// </summary>
        public static readonly DependencyProperty SetFocusSwitchProperty =
            DependencyProperty.Register("SetFocusSwitch", typeof(bool), typeof(SiCMasterDetailControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SetFocusSwitchPropertyChanged));

        /// <summary>
        /// Gets or sets the FocusSwitch.
        /// When the flip Flop is set to True the control Focus is set.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der wie ein Tastschalter zu bedienen ist. Ein Setzen der Property auf True bewirkt die Ausführung der Funktion Focus.")]
        public bool SetFocusSwitch
        {
            get { return (bool)this.GetValue(SetFocusSwitchProperty); }
            set { this.SetValue(SetFocusSwitchProperty, value); }
        }

        /// <summary>
        /// Is called when the value for the dependency propertie SetFocusSwitchPropert is changed.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="args">Event argument to tell which dependency propertie is changed.</param>
        private static void SetFocusSwitchPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The callback runs on every change, including the reset to false queued below. That
            // reset reaches the branch that does nothing.
            SiCMasterDetailControl detailControl = sender as SiCMasterDetailControl;

            // Only do something when the element is not null and a new value is set.
            if (detailControl != null && args.NewValue != null)
            {
                // The value is read from the event args rather than the property, so it is the
                // value that caused this change.
                bool newValue = (bool)args.NewValue;

                // When the flileflop is enabled, set Focus
                if (newValue)
                {
                    // Focus the control.
                    detailControl.Focus();

                    // Set flipflop after cycle back to false.
                    detailControl.Dispatcher.BeginInvoke(
                        new Action(delegate
                        {
                            // SetCurrentValue leaves an existing two-way binding in place. Because
                            // the property binds two-way by default, the bound view model also
                            // sees the switch drop back to false. Without the reset, a second true
                            // from the view model would be no change and would not focus again.
                            detailControl.SetCurrentValue(SiCMasterDetailControl.SetFocusSwitchProperty, false);
                        }),
                        DispatcherPriority.Send,
                        new object[] { });
                }
            }
        }

        #endregion DependencyProperties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControl"/> class.
        /// </summary>
        public SiCMasterDetailControl()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControl"/> class.
        /// </summary>
        /// <param name="masterDetailControlContext">Initial masterDetailControlContext.</param>
        public SiCMasterDetailControl(SiIMasterDetailControl masterDetailControlContext)
        {
            // With a null context nothing is assigned, so the change callback does not run. The
            // inherited DataContext then stays unset and can still flow in from the parent.
            if (masterDetailControlContext != null)
            {
                this.DataContext = masterDetailControlContext;
            }
        }

        /// <summary>
        /// Initializes static members of the <see cref="SiCMasterDetailControl"/> class.
        /// </summary>
        static SiCMasterDetailControl()
        {
            // This points the default style lookup at this type, so the theme style for
            // SiCMasterDetailControl applies instead of the ListBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCMasterDetailControl), new FrameworkPropertyMetadata(typeof(SiCMasterDetailControl)));
        }

        #endregion Constructor

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>.
        /// In simplest terms, this means the method is called just before a UI element displays in an application.
        /// For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template without these parts leaves the fields null, because "as" gives null on a
            // missing or mistyped part. Code that reads Header or ContentExpander must allow for
            // null, including before the template is applied.
            this.Header = this.GetTemplateChild(TemplatePartNameHeader) as SiCMasterDetailControlHeader;
            this.ContentExpander = this.GetTemplateChild(TemplatePartNameContentExpander) as Expander;
        }

        /// <summary>
        /// Is called when a new instance of the item container in a ItemsControl is referenced in xaml.
        /// </summary>
        /// <returns>The new container-item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated row is a SiCMasterDetailControlItem, so the item styles and banner
            // properties apply to all of them.
            return new SiCMasterDetailControlItem();
        }

        /// <summary>
        /// Is called to determine whether the passed item of a ItemsControl is a instance
        /// or derived instance of the apropriate item container.
        /// </summary>
        /// <param name="item">The item to examine whether it is a container or not.</param>
        /// <returns>True if the item is a SiCMasterDetailControlItem, false if not.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already SiCMasterDetailControlItem instances are shown as they are.
            // No container is generated for them and Prepare does not copy a context into them.
            return item is SiCMasterDetailControlItem;
        }

        /// <summary>
        /// Is called when the container item is cleaned-up and prepared for reusage.
        /// </summary>
        /// <param name="element">The item container beeing cleaned-up and prepared for reusage.</param>
        /// <param name="item">The item to used to banner or detail views.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // The base cleanup runs first, then the typed context is dropped. The context is only
            // cleared when the item implements SiIMasterDetailControlItem, which mirrors the
            // condition in PrepareContainerForItemOverride.
            base.ClearContainerForItemOverride(element, item);
            SiCMasterDetailControlItem detailControlItem = element as SiCMasterDetailControlItem;
            SiIMasterDetailControlItem detailControlContext = item as SiIMasterDetailControlItem;

            if (detailControlItem != null && detailControlContext != null)
            {
                // Setting null goes through the item's change callback, which writes a local null
                // into FrameworkElement.DataContext on the container.
                detailControlItem.DataContext = null;
            }
        }

        /// <summary>
        /// Is called when the container item is prepared for usage.
        /// </summary>
        /// <param name="element">The item container that is to be prepared for usage.</param>
        /// <param name="item">The item context to be passed to the container for further usage.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The base call runs first so the ListBox default wiring is in place. The typed
            // context then overrides the DataContext that the base assigns.
            base.PrepareContainerForItemOverride(element, item);

            SiCMasterDetailControlItem detailControlItem = element as SiCMasterDetailControlItem;
            SiIMasterDetailControlItem detailControlItemContext = item as SiIMasterDetailControlItem;

            // Only if both the item and the corresponding item context are of the required type.
            if (detailControlItem != null && detailControlItemContext != null)
            {
                // Items that do not implement SiIMasterDetailControlItem keep only the base
                // ListBox behaviour and get no typed context.
                detailControlItem.DataContext = detailControlItemContext;
            }
        }

        /// <summary>
        /// Creates <see cref="OnCreateAutomationPeer"/> for this control.
        /// </summary>
        /// <returns><see cref="OnCreateAutomationPeer"/>.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // UI automation sees this control through its own peer type, not the ListBox peer.
            return new SiCMasterDetailControlAutomationPeer(this);
        }
    }
}
