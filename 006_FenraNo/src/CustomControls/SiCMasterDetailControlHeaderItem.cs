namespace FenraNo.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using NLog;
    using System.ComponentModel;

    // 🔊 Control, welches auf der Funktionalität der ListBoxItem basiert. Es wird als Item im SiCMasterDetailControlHeader verwendet.
    /// <summary>
    ///  Control, welches auf der Funktionalität der ListBoxItem basiert.
    /// </summary>
    public class SiCMasterDetailControlHeaderItem : ListBoxItem
    {
        #region DependencyPropeties

        /// <summary>
        /// Die DependencyProperty für die ViewModelValue auf Control-Ebene.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(SiIMasterDetailControlHeaderItem), typeof(SiCMasterDetailControlHeaderItem), new FrameworkPropertyMetadata(null, DataContextPropertyChanged));

        /// <summary>
        /// Gets or sets DataContext. 
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt den DataContext, der vorzugsweise fürs Binding verwendet wird.")]
        public SiIMasterDetailControlHeaderItem DataContext
        {
            get { return (SiIMasterDetailControlHeaderItem)GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Funktion, welche bei Änderung der ViewModelValuePropert ausgeführt wird.
        /// </summary>
        /// <param name="sender">Sender der PropertyChangedEvent.</param>
        /// <param name="args">Parameter des Setens.</param>
        private static void DataContextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Same pattern as the other controls. The typed DataContext hides
            // FrameworkElement.DataContext, and the ListBoxItem cast forwards the value to the
            // inherited property.
            SiCMasterDetailControlHeaderItem masterDetailControlHeaderItem = sender as SiCMasterDetailControlHeaderItem;
            ListBoxItem listBoxItem = sender as ListBoxItem;

            if (masterDetailControlHeaderItem != null && listBoxItem != null)
            {
                // This sets a local value, which overrides the DataContext the container would
                // otherwise inherit from the ListBox.
                listBoxItem.DataContext = masterDetailControlHeaderItem.DataContext;
            }
        }

        /// <summary>
        /// Die DependencyProperty für die Eigenschaft StylePattern.
        /// </summary>
        public static readonly DependencyProperty StylePatternProperty = 
            DependencyProperty.Register("StylePattern", typeof(SiEMasterDetailControlHeaderItemStylePattern), typeof(SiCMasterDetailControlHeaderItem), new FrameworkPropertyMetadata(SiEMasterDetailControlHeaderItemStylePattern.Default));

        /// <summary>
        /// Gets or sets StylePattern. 
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt das visuelle Pattern welches dieser ToggleButton annehmen soll.")]
        public SiEMasterDetailControlHeaderItemStylePattern StylePattern
        {
            // Default is the starting value. SiCMasterDetailControlHeader sets Button,
            // ToggleButton or TextBox in Prepare, depending on the item's interface.
            get { return (SiEMasterDetailControlHeaderItemStylePattern)GetValue(SiCMasterDetailControlHeaderItem.StylePatternProperty); }
            set { this.SetValue(SiCMasterDetailControlHeaderItem.StylePatternProperty, value); }
        }

        #endregion DependencyProperties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControlHeaderItem"/> class.
        /// </summary>
        public SiCMasterDetailControlHeaderItem()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControlHeaderItem"/> class.
        /// </summary>
        /// <param name="dataContext">Initial dataContext.</param>
        public SiCMasterDetailControlHeaderItem(SiIMasterDetailControlHeaderItem dataContext)
        {
            // A null context is not assigned, so no local DataContext is stored and inheritance
            // keeps working.
            if (dataContext != null)
            {
                this.DataContext = dataContext;
            }
        }

        /// <summary>
        /// Initializes static members of the <see cref="SiCMasterDetailControlHeaderItem"/> class.
        /// </summary>
        static SiCMasterDetailControlHeaderItem()
        {
            // This makes the theme style for SiCMasterDetailControlHeaderItem apply instead of the
            // ListBoxItem style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCMasterDetailControlHeaderItem), new FrameworkPropertyMetadata(typeof(SiCMasterDetailControlHeaderItem)));
        }

        #endregion Constructor
    }
}
