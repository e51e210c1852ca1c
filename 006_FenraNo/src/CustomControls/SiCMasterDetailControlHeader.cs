namespace FenraNo.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.ComponentModel;
    using System.Windows.Automation.Peers;
    using NLog;
    using FenraNo.Automation;

    /// <summary>
    /// 🔧 Control, welches auf der Funktionalität der ListBox basiert. Es wird als Header-Zeile im MasterDetailControl verwendet. 
    /// </summary>
    public class SiCMasterDetailControlHeader : ListBox
    {
        #region DependencyPropeties

        /// <summary>
        /// Die DependencyProperty für die ViewModelValue auf Control-Ebene.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(SiIMasterDetailControlHeader), typeof(SiCMasterDetailControlHeader), new FrameworkPropertyMetadata(null, DataContextPropertyChanged));

        /// <summary>
        /// Gets or sets DataContext. 
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt den DataContext, der vorzugsweise fürs Binding verwendet wird.")]
        public SiIMasterDetailControlHeader DataContext
        {
            get { return (SiIMasterDetailControlHeader)GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Funktion, welche bei Änderung der ViewModelValuePropert ausgeführt wird.
        /// </summary>
        /// <param name="sender">Sender der PropertyChangedEvent.</param>
        /// <param name="args">Parameter des Setens.</param>
        private static void DataContextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // This mirrors the master control. The typed DataContext registered here hides
            // FrameworkElement.DataContext, and the ListBox cast writes through to the inherited
            // property so header bindings see it.
            SiCMasterDetailControlHeader masterDetailControlHeader = sender as SiCMasterDetailControlHeader;
            ListBox listBox = sender as ListBox;

            if (masterDetailControlHeader != null && listBox != null)
            {
                // A local value is set here, so the DataContext inherited from the surrounding
                // control no longer applies to the header once this callback has run.
                listBox.DataContext = masterDetailControlHeader.DataContext;
            }
        }

        #endregion DependencyProperties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControlHeader"/> class.
        /// </summary>
        public SiCMasterDetailControlHeader()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMasterDetailControlHeader"/> class.
        /// </summary>
        /// <param name="masterDetailControlHeaderContext">Initial masterDetailControlHeaderContext.</param>
        public SiCMasterDetailControlHeader(SiIMasterDetailControlHeader masterDetailControlHeaderContext)
        {
            // A null context is not assigned, so the inherited DataContext stays free to flow in
            // from the master control's template.
            if (masterDetailControlHeaderContext != null)
            {
                this.DataContext = masterDetailControlHeaderContext;
            }
        }

        /// <summary>
        /// Initializes static members of the <see cref="SiCMasterDetailControlHeader"/> class.
        /// </summary>
        static SiCMasterDetailControlHeader()
        {
            // This makes the theme style for SiCMasterDetailControlHeader apply instead of the
            // ListBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCMasterDetailControlHeader), new FrameworkPropertyMetadata(typeof(SiCMasterDetailControlHeader)));
        }

        #endregion Constructor

        /// <summary>
        /// Is called when a new instance of the item container in a ItemsControl is referenced in xaml.
        /// </summary>
        /// <returns>The new container-item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each header entry is wrapped in a SiCMasterDetailControlHeaderItem, which carries
            // the StylePattern used to pick the button, toggle button or text box look.
            return new SiCMasterDetailControlHeaderItem();
        }

        /// <summary>
        /// Is called to determine whether the passed item of a ItemsControl is a instance
        /// or derived instance of the apropriate item container.
        /// </summary>
        /// <param name="item">The item to examine whether it is a container or not.</param>
        /// <returns>True if the item is a SiCMasterDetailControlHeaderItem, false if not.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that already is a header item container is used directly. Prepare then does
            // not set its Content or StylePattern.
            return item is SiCMasterDetailControlHeaderItem;
        }

        /// <summary>
        /// Is called when the container item is cleaned-up and prepared for reusage.
        /// </summary>
        /// <param name="element">The item container beeing cleaned-up and prepared for reusage.</param>
        /// <param name="item">The item to used to banner or detail views.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // Only the typed DataContext is cleared here. Content and StylePattern set during
            // Prepare are not reset.
            base.ClearContainerForItemOverride(element, item);
            SiCMasterDetailControlHeaderItem detailControlHeaderItem = element as SiCMasterDetailControlHeaderItem;
            SiIMasterDetailControlHeaderItem detailControlHeaderContext = item as SiIMasterDetailControlHeaderItem;

            if (detailControlHeaderItem != null && detailControlHeaderContext != null)
            {
                // This goes through the header item's change callback, which writes a local null
                // into FrameworkElement.DataContext on the container.
                detailControlHeaderItem.DataContext = null;
            }
        }

        /// <summary>
        /// Is called when the container item is prepared for usage.
        /// </summary>
        /// <param name="element">The item container that is to be prepared for usage.</param>
        /// <param name="item">The item context to be passed to the container for further usage.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            SiCMasterDetailControlHeaderItem detailControlHeaderItem = element as SiCMasterDetailControlHeaderItem;
            SiIMasterDetailControlHeaderItem detailControlHeaderItemContext = item as SiIMasterDetailControlHeaderItem;

            // Only if both the item and the corresponding item context are of the required type.
            if (detailControlHeaderItem != null && detailControlHeaderItemContext != null)
            {
                // The context object itself becomes the Content, so the item's template can choose
                // a data template by the context's type.
                detailControlHeaderItem.Content = detailControlHeaderItemContext;

                // Style the Control accordingly.
                if (item is SiIMasterDetailControlHeaderItemButton)
                {
                    detailControlHeaderItem.StylePattern = SiEMasterDetailControlHeaderItemStylePattern.Button;
                }
                else if (item is SiIMasterDetailControlHeaderItemToggleButton)
                {
                    detailControlHeaderItem.StylePattern = SiEMasterDetailControlHeaderItemStylePattern.ToggleButton;
                }
                else if (item is SiIMasterDetailControlHeaderItemTextBox)
                {
                    detailControlHeaderItem.StylePattern = SiEMasterDetailControlHeaderItemStylePattern.TextBox;
                }
            }
        }

        /// <summary>
        /// Creates <see cref="OnCreateAutomationPeer"/> for this control.
        /// </summary>
        /// <returns><see cref="OnCreateAutomationPeer"/>.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Header automation goes through its own peer type.
            return new SiCMasterDetailControlHeaderAutomationPeer(this);
        }
    }
}
