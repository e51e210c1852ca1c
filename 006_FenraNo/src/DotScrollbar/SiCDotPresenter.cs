/*
 * An ItemsControl that shows one dot per item and keeps a hidden ScrollViewer from its template in
 * step with a separate item scroller, whose width, extent and offset are bound in. Changes to
 * Offset and ItemScrollerExtendedWidth, and scroll changes on the hidden scroller, all lead into
 * UpdateScrollPosition. That method rescales the item offset into the dot scroller's scrollable
 * range. The scroller reference is set only in OnApplyTemplate, so no syncing happens before the
 * template is applied or when the template lacks the part.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.DotScrollbar
{
    [TemplatePart(Name = "PART_InvisibleDotScroller", Type = typeof(ScrollViewer))]
    public class SiCDotPresenter : ItemsControl
    {
        /// <summary>
        /// Taken from the template part in OnApplyTemplate. It is null until then, or when the part
        /// is missing or is not a ScrollViewer.
        /// </summary>
        private ScrollViewer _currentInvisibleDotScroller;
        /// <summary>
        /// This property is registered without a change callback, so a change to this width alone
        /// does not trigger a resync.
        /// </summary>
        public static readonly DependencyProperty ItemScrollerActualWidthProperty;
        public static readonly DependencyProperty ItemScrollerExtendedWidthProperty;
        public static readonly DependencyProperty OffsetProperty;
        [Description("Gibt zurück oder setzt die aktuelle Breite des Scrollers, der die für die Punkte repräsentierten Items, enthält.")]
        [Category("Evvovik")]
        [Browsable(true)]
        public double ItemScrollerActualWidth
        {
            get
            {
                return (double)this.GetValue(SiCDotPresenter.ItemScrollerActualWidthProperty);
            }
            set
            {
                this.SetValue(SiCDotPresenter.ItemScrollerActualWidthProperty, value);
            }
        }
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die ExtentWidth des Scrollers, der die für die Punkte repräsentierten Items, enthält.")]
        [Browsable(true)]
        public double ItemScrollerExtendedWidth
        {
            get
            {
                return (double)this.GetValue(SiCDotPresenter.ItemScrollerExtendedWidthProperty);
            }
            set
            {
                this.SetValue(SiCDotPresenter.ItemScrollerExtendedWidthProperty, value);
            }
        }
        private static void ItemScrollerExtendedWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SiCDotPresenter dotPresenter = d as SiCDotPresenter;
            if (dotPresenter != null)
            {
                dotPresenter.UpdateScrollPosition();
            }
        }
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt den Offset des Scrollers, der die für die Punkte repräsentierten Items, enthält.")]
        public double Offset
        {
            get
            {
                return (double)this.GetValue(SiCDotPresenter.OffsetProperty);
            }
            set
            {
                this.SetValue(SiCDotPresenter.OffsetProperty, value);
            }
        }
        private static void OffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SiCDotPresenter dotPresenter = d as SiCDotPresenter;
            if (dotPresenter != null)
            {
                dotPresenter.UpdateScrollPosition();
            }
        }
        static SiCDotPresenter()
        {
            SiCDotPresenter.ItemScrollerActualWidthProperty = DependencyProperty.Register("ItemScrollerActualWidth",
                                                                                        typeof(double), typeof(SiCDotPresenter));
            SiCDotPresenter.ItemScrollerExtendedWidthProperty = DependencyProperty.Register("ItemScrollerExtendedWidth", 
                                                                                        typeof(double), typeof(SiCDotPresenter),
                                                                                         new FrameworkPropertyMetadata(new PropertyChangedCallback(SiCDotPresenter.ItemScrollerExtendedWidthPropertyChanged)));
            SiCDotPresenter.OffsetProperty = DependencyProperty.Register("Offset", typeof(double), typeof(SiCDotPresenter),
                                                                                         new FrameworkPropertyMetadata(new PropertyChangedCallback(SiCDotPresenter.OffsetPropertyChanged)));
            
            // The control picks up the default style keyed by its own type, and that style's
            // template is where PART_InvisibleDotScroller is looked for.
            SiCDotPresenter.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCDotPresenter),
                                                    new FrameworkPropertyMetadata(typeof(SiCDotPresenter)));
        }
        private void UpdateScrollPosition()
        {
            // Both scrollable ranges (extent minus actual width) must be positive. Otherwise there
            // is nothing to scroll, or the ratio below would divide by zero.
            if (this._currentInvisibleDotScroller != null && this.ItemScrollerExtendedWidth - this.ItemScrollerActualWidth > 0.0 && this._currentInvisibleDotScroller.ExtentWidth - this._currentInvisibleDotScroller.ActualWidth > 0.0)
            {
                // The offset is mapped proportionally. For example, an item extent of 1000 and
                // width of 200 give a range of 800. A dot extent of 300 and width of 100 give a
                // range of 200. An Offset of 400 then gives 200 / 800 * 400 = 100.
                double dotOffset = (this._currentInvisibleDotScroller.ExtentWidth - this._currentInvisibleDotScroller.ActualWidth) / (this.ItemScrollerExtendedWidth - this.ItemScrollerActualWidth) * this.Offset;
                // NaN or infinite results are never passed to ScrollToHorizontalOffset.
                if (!double.IsInfinity(dotOffset) && !double.IsNaN(dotOffset))
                {
                    this._currentInvisibleDotScroller.ScrollToHorizontalOffset(dotOffset);
                }
            }
        }
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each generated container is a SiCDotPresenterItem, so every dot has a DotColor.
            // Items that already are one are used directly.
            return new SiCDotPresenterItem();
        }
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SiCDotPresenterItem;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this._currentInvisibleDotScroller = (this.GetTemplateChild("PART_InvisibleDotScroller") as ScrollViewer);
            if (this._currentInvisibleDotScroller != null)
            {
                // Resyncing on the hidden scroller's own ScrollChanged covers changes to its
                // extent or viewport, such as dots being added or the control being resized.
                this._currentInvisibleDotScroller.ScrollChanged += new ScrollChangedEventHandler(this.CurrentReverseScroller_ScrollChanged);
            }
        }
        private void CurrentReverseScroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this.UpdateScrollPosition();
        }
    }
}
