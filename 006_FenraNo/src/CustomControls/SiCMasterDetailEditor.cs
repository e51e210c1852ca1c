using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Editor with a master column and a detail column.
    /// </summary>
    [TemplatePart(Name = "PART_DetailContent", Type = typeof(Control))]
    [TemplatePart(Name = "PART_Detail", Type = typeof(SiCMasterDetailControl))]
    [TemplatePart(Name = "PART_Master", Type = typeof(SiCMasterDetailControl))]
    public class SiCMasterDetailEditor : Control
    {
        /// <summary>
        /// These fields are filled only in OnApplyTemplate and stay null until a template
        /// containing the matching named part is applied.
        /// </summary>
        private SiCMasterDetailControl _masterControl;
        private SiCMasterDetailControl _detailControl;
        private Control _detailViewboxContent;

        #region DependencyProperties

        /// <summary>
        /// This property is registered under the name "DataContext" on this type. It is a separate
        /// property from the inherited FrameworkElement.DataContext, and it is typed to
        /// SiIMasterDetailEditor. Code that reaches the editor through a FrameworkElement reference
        /// gets the inherited property, not this one.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext",
                                                    typeof (SiIMasterDetailEditor), typeof (SiCMasterDetailEditor),
                                                    new FrameworkPropertyMetadata(null,
                                                        new PropertyChangedCallback(DataContextPropertyChanged)));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
            typeof(string), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(String.Empty));

        public static readonly DependencyProperty IsMasterCollapsibleProperty = DependencyProperty.Register("IsMasterCollapsible",
            typeof(Boolean), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty IsDetailCollapsibleProperty = DependencyProperty.Register("IsDetailCollapsible",
            typeof(Boolean), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ShowMastersProperty = DependencyProperty.Register("ShowMasters",
            typeof(Boolean), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ShowDetailsProperty = DependencyProperty.Register("ShowDetails",
            typeof(Boolean), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// These values are stored only; nothing in this class reads them, so their meaning comes
        /// from bindings in the template.
        /// </summary>
        public static readonly DependencyProperty CurrentMasterControlDataContextProperty = DependencyProperty.Register("CurrentMasterControlDataContext",
            typeof(object), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CurrentDetailControlDataContextProperty = DependencyProperty.Register("CurrentDetailControlDataContext",
            typeof(object), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty MasterItemTemplateSelectorProperty = DependencyProperty.Register("MasterItemTemplateSelector",
            typeof(DataTemplateSelector), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty DetailItemTemplateSelectorProperty = DependencyProperty.Register("DetailItemTemplateSelector",
            typeof(DataTemplateSelector), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The change callback re-resolves the style every time the key changes, so swapping keys
        /// at run time restyles the detail content.
        /// </summary>
        public static readonly DependencyProperty DetailStyleResourceKeyProperty = DependencyProperty.Register("DetailStyleResourceKey",
            typeof(ComponentResourceKey), typeof(SiCMasterDetailEditor),
            new FrameworkPropertyMetadata(null, DetailStyleResourceKeyPropertyChanged));

        // Using a DependencyProperty as the backing store for PreviewKeyCommand.  This enables animation, styling, binding, etc...

        public static readonly DependencyProperty PreviewKeyDownCommandProperty =
           DependencyProperty.Register("PreviewKeyDownCommand", typeof(ICommand), typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Two-way binding by default lets the view model raise the switch and also see it drop
        /// back to false after focus has moved.
        /// </summary>
        public static readonly DependencyProperty SetFocusSwitchProperty =
            DependencyProperty.Register("SetFocusSwitch", typeof(bool), typeof(SiCMasterDetailEditor),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SetFocusSwitchPropertyChanged));


        #endregion DependencyProperties

        #region Get/Set Accessor Methods for DepdencyProperties

        /// <summary>
        /// Property für den DataContext. Verwendung vorrangig für das Binding.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt den DataContext, der vorzugsweise fürs Binding verwendet wird.")]
        public SiIMasterDetailEditor DataContext
        {
            get { return (SiIMasterDetailEditor)GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Reagiert auf die Änderung des DataContext vom Typ SiIMasterDetailEditor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        static private void DataContextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCMasterDetailEditor myEd = sender as SiCMasterDetailEditor;
            FrameworkElement control = sender as FrameworkElement;

            if (myEd != null && control != null)
            {
                control.DataContext = myEd.DataContext;
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt den angezeigten Titel des SiCMasterDetailEditors.
        /// </summary>
        [Browsable(true),
        Category("Evvovik"),
        Description("Gibt zurück oder setzt den angezeigten Titel des SiCMasterDetailEditors.")]
        public String Title
        {
            get { return (String)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der angibt, ob der Master zugeklappt werden kann True oder nicht False.Es wird dann der entsprechende ExpandButton angezeigt True oder eben nicht False.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen Wert, der angibt, ob der Master zugeklappt werden kann True oder nicht False." +
                    "Es wird dann der entsprechende ExpandButton angezeigt True oder eben nicht False.")]
        public bool IsMasterCollapsible
        {
            get { return (bool)GetValue(IsMasterCollapsibleProperty); }
            set { SetValue(IsMasterCollapsibleProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der angibt, ob der Detail zugeklappt werden kann True oder nicht False.Es wird dann der entsprechende ExpandButton angezeigt True oder eben nicht False.
        /// </summary>
        [Browsable(true),
        Category("Evvovik"),
        Description("Gibt zurück oder setzt einen Wert, der angibt, ob der Detail zugeklappt werden kann True oder nicht False." +
            "Es wird dann der entsprechende ExpandButton angezeigt True oder eben nicht False.")]
        public bool IsDetailCollapsible
        {
            get { return (bool)GetValue(IsDetailCollapsibleProperty); }
            set { SetValue(IsDetailCollapsibleProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der angibt, ob der Master angezeigt werden soll. Der Default ist true.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen Wert, der angibt, ob der Master angezeigt werden soll. Der Default ist true.")]
        public bool ShowMasters
        {
            get { return (bool)GetValue(ShowMastersProperty); }
            set { SetValue(ShowMastersProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der angibt, ob die Details angezeigt werden sollen. Der Default ist true.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen Wert, der angibt, ob die Details angezeigt werden sollen. Der Default ist true.")]
        public bool ShowDetails
        {
            get { return (bool)GetValue(ShowDetailsProperty); }
            set { SetValue(ShowDetailsProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt den DataContext für den Master. 
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt den DataContext für den Master. ")]
        public Object CurrentMasterControlDataContext
        {
            get { return GetValue(CurrentMasterControlDataContextProperty); }
            set { SetValue(CurrentMasterControlDataContextProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt den DataContext für den Detail. 
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt den DataContext für den Detail. ")]
        public Object CurrentDetailControlDataContext
        {
            get { return GetValue(CurrentDetailControlDataContextProperty); }
            set { SetValue(CurrentDetailControlDataContextProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen TemplateSelector für alle Master-Items.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen TemplateSelector für alle Master-Items.")]
        public DataTemplateSelector MasterItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(MasterItemTemplateSelectorProperty); }
            set { SetValue(MasterItemTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen TemplateSelector für alle Detail-Items.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen TemplateSelector für alle Master-Items.")]
        public DataTemplateSelector DetailItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(DetailItemTemplateSelectorProperty); }
            set { SetValue(DetailItemTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen ComponentResourceKey für die Anzeige eine visuellen Repräsentation des selektierten Detail-Elementes.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen ComponentResourceKey für die Anzeige eine visuellen Repräsentation des selektierten Detail-Elementes.")]
        public ComponentResourceKey DetailStyleResourceKey
        {
            get { return (ComponentResourceKey)GetValue(DetailStyleResourceKeyProperty); }
            set { SetValue(DetailStyleResourceKeyProperty, value); }
        }

        /// <summary>
        /// Ändert den zugewiesenen Style des Viewbox-Elementes der Detail-Spalte, sobald ein neuer ComponentResourceKey über die Property "DetailStyleResource" zugewiesen wird.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void DetailStyleResourceKeyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCMasterDetailEditor myEd = sender as SiCMasterDetailEditor;

            // If the template has not been applied yet, the part is null and nothing happens here.
            // OnApplyTemplate then applies the current key. Setting the key to null leaves
            // whatever style the part already has.
            if (myEd != null && args.NewValue != null && myEd._detailViewboxContent != null)
            {
                // TryFindResource returns null when the key does not resolve. In that case the
                // part's Style is cleared and it falls back to its default look.
                myEd._detailViewboxContent.Style = myEd.TryFindResource(args.NewValue) as Style;
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt ein Command, dass gefeuert wird, sobald die Tastatur bedient wird.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt ein Command, dass gefeuert wird, sobald die Tastatur bedient wird.")]
        public ICommand PreviewKeyDownCommand
        {
            get { return (ICommand)GetValue(PreviewKeyDownCommandProperty); }
            set { SetValue(PreviewKeyDownCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating that the FocusProperty is handled like a push button
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen Wert, der wie ein Tastschalter zu bedienen ist. Ein Setzen der Property auf True bewirkt die Ausführung der Funktion Focus.")]
        public bool SetFocusSwitch
        {
            get { return (bool)GetValue(SetFocusSwitchProperty); }
            set { SetValue(SetFocusSwitchProperty, value); }
        }

        /// <summary>
        /// Executes Focus on the SiCMasterDetailEditor and resets the switch afterwards
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void SetFocusSwitchPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var element = sender as SiCMasterDetailEditor;
            // Only a change to true acts. The queued reset back to false also passes through this
            // callback, and it is ignored here.
            if (element != null && args.NewValue != null)
            {
                var switchedOn = (bool)args.NewValue;
                if (switchedOn)
                {
                    element.Focus();
                    // The reset is queued on the dispatcher rather than done inline, so this
                    // change notification finishes first and a two-way binding sees true and then
                    // false. The switch therefore acts like a push button: without the reset,
                    // setting true a second time would raise no change and focus would not move
                    // again. SetCurrentValue is used so that any binding on the property stays in
                    // place.
                    element.Dispatcher.BeginInvoke((Action) (() => element.SetCurrentValue(SetFocusSwitchProperty, false)), DispatcherPriority.Send);

                }
            }

        }

        #endregion



        #region Constructors

        /// <summary>
        /// Standardkonstruktor für den SiCMasterDetailEditor.
        /// </summary>
        public SiCMasterDetailEditor()
        {
        }

        /// <summary>
        /// Konstruktor für den SiCMasterDetailEditor, der optional einen DataContext zuweist.
        /// </summary>
        /// <param name="masterDetailEditorContext">DataContext vom Typ SiIMasterDetailEditor, der dem Editor zugewiesen wird. </param>
        public SiCMasterDetailEditor(SiIMasterDetailEditor masterDetailEditorContext = null)
        {
            if (masterDetailEditorContext != null)
            {
                DataContext = masterDetailEditorContext;
            }

            // Focus is deferred until Loaded because an element that is not yet in a live visual
            // tree cannot take keyboard focus.
            Loaded +=SiCMasterDetailEditor_Loaded;
        }

        void SiCMasterDetailEditor_Loaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// statischer Konstruktor für den SiCMasterDetailEditor, in dem das Standardstyle für das Element "SiCMasterDetailEditor" gesetzt wird.
        /// </summary>
        static SiCMasterDetailEditor()
        {
            // This ties the control to its default style keyed by its own type. Without it, the
            // control would use the base Control style and have no template with the named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCMasterDetailEditor), new FrameworkPropertyMetadata(typeof(SiCMasterDetailEditor)));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Ermittelt die Template-Teile für die Master-Spalte, die Detail-Spalte und den Detail-Inhalt.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Any part missing from a custom template simply stays null, because "as" yields null
            // rather than throwing. Code that uses these fields must allow for that.
            _masterControl = GetTemplateChild("PART_Master") as SiCMasterDetailControl;
            _detailControl = GetTemplateChild("PART_Detail") as SiCMasterDetailControl;
            _detailViewboxContent = GetTemplateChild("PART_DetailContent") as Control;
            // The key may have been set before the template existed, so it is applied here once
            // the detail part is known.
            if (_detailViewboxContent != null && DetailStyleResourceKey != null)
            {
                _detailViewboxContent.Style = TryFindResource(DetailStyleResourceKey) as Style;
            }
        }

        /// <summary>
        /// verarbeitet Events, die für die PreviewKeyDownCommand-Property per Datacontext gebunden werden.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, so anything it does to the event comes before the
            // command sees it.
            base.OnPreviewKeyDown(e);

            // The command gets the KeyEventArgs itself as its parameter, both for CanExecute and
            // for Execute. Because this runs on the tunnelling preview event, the command can set
            // e.Handled to keep the key from reaching the master and detail children.
            if (PreviewKeyDownCommand != null && PreviewKeyDownCommand.CanExecute(e))
            {
                PreviewKeyDownCommand.Execute(e);
            }
        }

        /// <summary>
        /// überlagert nur die Basisimplementierung.
        /// </summary>
        /// <returns></returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return base.OnCreateAutomationPeer();
        }
        #endregion
    }
}
