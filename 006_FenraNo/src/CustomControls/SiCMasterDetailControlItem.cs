namespace FenraNo.CustomControls
{
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.ComponentModel;
    
    /// <summary>
    /// 🔊 Control, welches auf der Funktionalität der ListBoxItem basiert. Es wird als Item im SiCMasterDetailControl verwendet.
    /// </summary>
    public class SiCMasterDetailControlItem : ListBoxItem
    {
        #region DependencyPropeties

        /// <summary>
        /// Die DependencyProperty für die ViewModelValue auf Control-Ebene.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(SiIMasterDetailControlItem), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(null, DataContextPropertyChanged));

        /// <summary>
        /// Gets or sets DataContext. 
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt den DataContext, der vorzugsweise fürs Binding verwendet wird.")]
        public SiIMasterDetailControlItem DataContext
        {
            get { return (SiIMasterDetailControlItem)GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Funktion, welche bei Änderung der ViewModelValuePropert ausgeführt wird.
        /// </summary>
        /// <param name="sender">Sender der PropertyChangedEvent.</param>
        /// <param name="args">Parameter des Setens.</param>
        private static void DataContextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // This matches the other controls. Assigning the typed DataContext triggers this
            // callback, which copies the value into FrameworkElement.DataContext so the banner
            // bindings in the template resolve against the item context.
            SiCMasterDetailControlItem masterDetailControlItem = sender as SiCMasterDetailControlItem;
            ListBoxItem listBoxItem = sender as ListBoxItem;

            if (masterDetailControlItem != null && listBoxItem != null)
            {
                // Because this is a local value, it replaces the item context that ListBox
                // assigned during base preparation.
                listBoxItem.DataContext = masterDetailControlItem.DataContext;
            }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft IsBannerVisible.
        /// </summary>
        public static readonly DependencyProperty IsBannerVisibleProperty =
            DependencyProperty.Register("IsBannerVisible", typeof(bool), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets or sets IsBannerVisible.
        /// Setzt einen Wert, ob das lateral rausfahrbare Banner angezeigt wird.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der angibt, ob das Banner angezeigt werden soll True oder nicht False.")]
        public bool IsBannerVisible
        {
            // The default is false, so no banner is shown until the value is set or bound.
            get { return (bool)this.GetValue(SiCMasterDetailControlItem.IsBannerVisibleProperty); }
            set { this.SetValue(SiCMasterDetailControlItem.IsBannerVisibleProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft IsBannerChecked
        /// </summary>
        public static readonly DependencyProperty IsBannerCheckedProperty =
            DependencyProperty.Register("IsBannerChecked", typeof(bool), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets or sets IsBannerChecked.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der angibt, ob angezeigt das Banner gecheckt werden soll True oder nicht False.")]
        public bool IsBannerChecked
        {
            // The checked flag selects between the normal banner text and geometry and their
            // checked counterparts.
            get { return (bool)this.GetValue(SiCMasterDetailControlItem.IsBannerCheckedProperty); }
            set { this.SetValue(SiCMasterDetailControlItem.IsBannerCheckedProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft IsBannerEnabled
        /// </summary>
        public static readonly DependencyProperty IsBannerEnabledProperty =
            DependencyProperty.Register("IsBannerEnabled", typeof(bool), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets or sets IsBannerEnabled.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der angibt, ob das Banner Enabled ist True oder disabled ist False.")]
        public bool IsBannerEnabled
        {
            get { return (bool)this.GetValue(SiCMasterDetailControlItem.IsBannerEnabledProperty); }
            set { this.SetValue(SiCMasterDetailControlItem.IsBannerEnabledProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft BannerDescription.
        /// </summary>
        public static readonly DependencyProperty BannerDescriptionProperty =
            DependencyProperty.Register("BannerDescription", typeof(string), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets BannerDescription.
        /// Gibt den Text für das laterale Banner wieder / Setzt diesen.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Beschreibung, die auf dem ausgefahrenen Banner steht.")]
        public string BannerDescription
        {
            // The default is string.Empty rather than null, so text bindings in the template start
            // with an empty string.
            get { return (string)this.GetValue(SiCMasterDetailControlItem.BannerDescriptionProperty); }
            set { this.SetValue(SiCMasterDetailControlItem.BannerDescriptionProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft BannerCheckedDescription
        /// </summary>
        public static readonly DependencyProperty BannerCheckedDescriptionProperty =
            DependencyProperty.Register("BannerCheckedDescription", typeof(string), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets BannerCheckedDescription.
        /// Gibt den Text für das gecheckte laterale Banner wieder / Setzt diesen.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Beschreibung, die auf dem ausgefahrenen gecheckten Banner steht.")]
        public string BannerCheckedDescription
        {
            get { return (string)this.GetValue(SiCMasterDetailControlItem.BannerCheckedDescriptionProperty); }
            set { this.SetValue(SiCMasterDetailControlItem.BannerCheckedDescriptionProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft BannerVerticalAlignment.
        /// </summary>
        public static readonly DependencyProperty BannerVerticalAlignmentProperty =
            DependencyProperty.Register("BannerVerticalAlignment", typeof(VerticalAlignment), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(VerticalAlignment.Top));

        /// <summary>
        /// Gets or sets BannerVerticalAlignment.
        /// Wenn dem Banner eine Höhe zugewiesen wird, so wird der SiCMasterDetailControlItem sehr gross. In einem StackPanel erreicht dieser dann eine entsprechend gesetzte
        /// Höhe s.h. SetHeight auf dem SiCMasterDetailControlItem. Es wird somit VerticalAlignment für das Banner benötigt.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der die vertikale Ausrichtung des Banners bestimmt.")]
        public VerticalAlignment BannerVerticalAlignment
        {
            // The default is Top. Keeping the banner top-aligned stops it from stretching with an
            // item that has been given a larger height.
            get { return (VerticalAlignment)this.GetValue(BannerVerticalAlignmentProperty); }
            set { this.SetValue(BannerVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft BannerGeometry
        /// </summary>
        public static readonly DependencyProperty BannerGeometryProperty =
            DependencyProperty.Register("BannerGeometry", typeof(Geometry), typeof(SiCMasterDetailControlItem));

        /// <summary>
        /// Gets or sets BannerGeometry.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Geometry, die links neben dem Text angezeigt wird, wenn das Banner ausgefahren ist.")]
        public Geometry BannerGeometry
        {
            // There is no default value, so this stays null until it is set or bound.
            get { return (Geometry)this.GetValue(BannerGeometryProperty); }
            set { this.SetValue(BannerGeometryProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft BannerCheckedGeometry.
        /// </summary>
        public static readonly DependencyProperty BannerCheckedGeometryProperty =
            DependencyProperty.Register("BannerCheckedGeometry", typeof(Geometry), typeof(SiCMasterDetailControlItem));

        /// <summary>
        /// Gets or sets BannerCheckedGeometry.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Geometry, die links neben dem Text angezeigt wird, wenn das checked Banner ausgefahren ist.")]
        public Geometry BannerCheckedGeometry
        {
            get { return (Geometry)this.GetValue(BannerCheckedGeometryProperty); }
            set { this.SetValue(BannerCheckedGeometryProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft BannerFlagGeometry.
        /// </summary>
        public static readonly DependencyProperty BannerFlagGeometryProperty =
            DependencyProperty.Register("BannerFlagGeometry", typeof(Geometry), typeof(SiCMasterDetailControlItem));

        /// <summary>
        /// Gets or sets BannerFlagGeometry.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Geometry die angezeigt wird wenn das Banner nicht ausgefahren ist.")]
        public Geometry BannerFlagGeometry
        {
            get { return (Geometry)this.GetValue(BannerFlagGeometryProperty); }
            set { this.SetValue(BannerFlagGeometryProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft BannerCheckedFlagGeometry.
        /// </summary>
        public static readonly DependencyProperty BannerCheckedFlagGeometryProperty =
            DependencyProperty.Register("BannerCheckedFlagGeometry", typeof(Geometry), typeof(SiCMasterDetailControlItem));

        /// <summary>
        /// Gets or sets BannerCheckedFlagGeometry.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Geometry die angezeigt wird wenn das Banner nicht ausgefahren ist.")]
        public Geometry BannerCheckedFlagGeometry
        {
            get { return (Geometry)this.GetValue(BannerCheckedFlagGeometryProperty); }
            set { this.SetValue(BannerCheckedFlagGeometryProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft SelectionVerticalAlignment.
        /// </summary>
        public static readonly DependencyProperty SelectionVerticalAlignmentAlignmentProperty =
            DependencyProperty.Register("SelectionVerticalAlignment", typeof(VerticalAlignment), typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(VerticalAlignment.Top));

        /// <summary>
        /// Gets or sets SelectionVerticalAlignment.
        /// Für die Selektion welche bei einem ausgefahrenen Banner der Kästchenhöhe halten soll und sonst die gesamte Höhe verwendet werden soll.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der die vertikale Ausrichtung des Selektion bestimmt.")]
        public VerticalAlignment SelectionVerticalAlignment
        {
            // The default is Top. Together with SelectionHeight, this lets the selection keep its
            // own height while the banner makes the item taller.
            get { return (VerticalAlignment)this.GetValue(SelectionVerticalAlignmentAlignmentProperty); }
            set { this.SetValue(SelectionVerticalAlignmentAlignmentProperty, value); }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft SelectionHeight.
        /// </summary>
        public static readonly DependencyProperty SelectionHeightProperty =
            DependencyProperty.Register("SelectionHeight", typeof(double), typeof(SiCMasterDetailControlItem));

        /// <summary>
        /// Gets or sets SelectionHeight.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Höhe der Selektion")]
        public double SelectionHeight
        {
            // No default is given, so this starts at 0.0, the CLR default for double.
            get { return (double)this.GetValue(SiCMasterDetailControlItem.SelectionHeightProperty); }
            set { this.SetValue(SiCMasterDetailControlItem.SelectionHeightProperty, value); }
        }

        #endregion DependencyProperties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControlItem"/> class.
        /// </summary>
        public SiCMasterDetailControlItem()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControlItem"/> class.
        /// </summary>
        /// <param name="masterEditorItemContext">Initial MasterEditorItemContext.</param>
        public SiCMasterDetailControlItem(SiIMasterDetailControlItem masterEditorItemContext)
        {
            // A null context leaves DataContext unset, so the change callback does not store a
            // local null.
            if (masterEditorItemContext != null)
            {
                this.DataContext = masterEditorItemContext;
            }
        }

        /// <summary>
        /// Initializes static members of the <see cref="SiCMasterDetailControlItem"/> class.
        /// </summary>
        static SiCMasterDetailControlItem()
        {
            // This makes the theme style for SiCMasterDetailControlItem apply instead of the
            // ListBoxItem style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCMasterDetailControlItem), new FrameworkPropertyMetadata(typeof(SiCMasterDetailControlItem)));
        }

        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Invoked before Mouse Down event.
        /// </summary>
        /// <param name="e">
        /// Event data for the event.
        /// </param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // The base handler runs first, then the item selects itself. The preview phase runs
            // before child controls inside the item can handle the mouse event, so clicking an
            // inner button still selects the row.
            base.OnPreviewMouseDown(e);
            // SetCurrentValue leaves any binding or style setter on IsSelected in place. A plain
            // SetValue would replace it.
            this.SetCurrentValue(ListBoxItem.IsSelectedProperty, true);
        }

        /// <summary>
        /// Wird aufgerufen, wenn dieses Element selektiert wird, und bringt es in den sichtbaren Bereich.
        /// </summary>
        /// <param name="e">
        /// RoutedEventArgs.
        /// Event daten für die RoutedEvent-Behandlung.
        /// </param>
        protected override void OnSelected(RoutedEventArgs e)
        {
            // The base call runs first so the Selected event and the owner's selection handling
            // happen before scrolling.
            base.OnSelected(e);

            // Any selection scrolls the item into view, whether it comes from a click or from the
            // bound selection changing.
            this.BringIntoView();
        }

        #endregion Overrides
    }
}
