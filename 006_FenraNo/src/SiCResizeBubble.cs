using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Threading;
using System;

namespace FenraNo
{
    /// <summary>
    /// Die Klasse für das resizebare Bubble
    /// </summary>
    [TemplatePart(Name = "PART_ContentBubble", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "PART_ResizableContainer", Type = typeof(Grid))]
    [TemplatePart(Name = "PART_SplitterColumn", Type = typeof(Grid))]
    [TemplatePart(Name = "PART_GridSplitter", Type = typeof(GridSplitter))]
    [TemplatePart(Name = "PART_Footer", Type = typeof(Grid))]
    [TemplatePart(Name = "PART_ContentPanel", Type = typeof(StackPanel))]
    public class SiCResizeBubble : ContentControl
    {
        #region private attributes

        /// <summary>
        /// legt die minimale Bubble-Breite fest
        /// </summary>
        private const int minbubbleWidth = 350;

        /// <summary>
        /// sorgt dafür, dass die Größe der Komponente angepasst wird
        /// </summary>
        private Grid _resizableContainer;

        /// <summary>
        /// definiert den Arbeitsbereich der Komponente
        /// </summary>
        private ColumnDefinition _splitterColumn;

        /// <summary>
        /// GridSplitter der Komponente
        /// </summary>
        private GridSplitter _gridSplitter;

        /// <summary>
        /// Footer der Bubble
        /// </summary>
        private Grid _footerContent;

        /// <summary>
        /// Referenz auf den Inhaltend des Bubbles
        /// </summary>
        private StackPanel _panelContent;

        /// <summary>
        /// Referenz auf den linken Teil, was dealt wird
        /// </summary>
        private ContentPresenter _InnerContent;

        #endregion

        #region public attributes

        /// <summary>
        /// gibt an, ob der GridSplitter bereits gezogen wurde
        /// </summary>
        public bool IsDragged { get; private set; }


        /// <summary>
        /// Header is used as a dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object),
            typeof(SiCResizeBubble), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Footer is used as a dependency property.
        /// </summary>
        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer", typeof(object),
            typeof(SiCResizeBubble), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// RightImage is used as a dependency property.
        /// </summary>
        public static readonly DependencyProperty RightImageProperty = DependencyProperty.Register("RightImage", typeof(ImageSource), 
            typeof(SiCResizeBubble), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// linker Grid dient zur Darstellung des Inhaltes
        /// </summary>
        public static readonly DependencyProperty BubbleRealSizeGridProperty = 
            DependencyProperty.Register("BubbleRealSizeGrid", typeof(Grid), typeof(SiCResizeBubble));

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the Header property.  
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Gibt zurück oder setzt den Header der Bubble.")]
        [System.ComponentModel.Category("Appearance")]
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Footer property.  
        /// </summary>
        [System.ComponentModel.Description("Gibt zurück oder setzt den Footer der Bubble.")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        /// <summary>
        /// Bild rechts von der Bubble
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Gibt zurück oder setzt ein Bild rechts von dem Bubble.")]
        [System.ComponentModel.Category("Appearance")]
        public ImageSource RightImage
        {
            get { return (ImageSource)GetValue(RightImageProperty); }
            set { SetValue(RightImageProperty, value); }
        }


        /// <summary>
        /// linker Grid dient zur Darstellung des Inhaltes
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("Gibt die linke Bubble zurück")]
        [System.ComponentModel.Category("Appearance")]
        public Grid BubbleRealSizeGrid
        {
            get { return (Grid)GetValue(BubbleRealSizeGridProperty); }
            set { SetValue(BubbleRealSizeGridProperty, value); }
        }

        #endregion

        #region c'tors

        /// <summary>
        /// Initialisiert eine neue Instanz der SiCResizeBubble Klasse
        /// </summary>
        public SiCResizeBubble() 
        {
            // Size handlers are attached in Loaded and detached in Unloaded, so the template parts
            // must already exist by the time Loaded fires.
            this.Loaded += SiCResizeBubble_Loaded;
            this.Unloaded += SiCResizeBubble_Unloaded;
        }

        /// <summary>
        /// Initializes static members of the SiCResizeBubble class.
        /// </summary>
        static SiCResizeBubble()
        {
            // The theme must supply a style keyed by SiCResizeBubble; without this override the
            // control would keep the ContentControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCResizeBubble), new FrameworkPropertyMetadata(typeof(SiCResizeBubble)));
        }

        #endregion

        #region private methods

        /// <summary>
        /// setzt den größtmöglichen Bubble
        /// </summary>
        private void InvalidateMaxWidth()
        {
            // Nothing happens until both the container and the content panel exist. There are two
            // cases: the content panel fits into the control's height, or it is taller than the
            // control.
            if (_resizableContainer != null && _panelContent != null)
            {
                Size bubbleSize = _resizableContainer.DesiredSize;
                double resizeFactor = 0;
                double resizeSize, realResizeSize;
                // When the content fits, the container's desired width is scaled by how much
                // taller the control is than the container. Example: desired 400 x 200 and
                // ActualHeight 300 give factor 1.5 and MaxWidth 600.
                if (_panelContent.ActualHeight <= this.ActualHeight)
                {
                    _InnerContent.MaxHeight = Double.PositiveInfinity;

                    // A zero desired height, or a desired width under 350, leaves the factor at 0.
                    // The result is then 0, and the check below keeps the old MaxWidth.
                    if (bubbleSize.Height != 0 && bubbleSize.Width >= minbubbleWidth)
                    {
                    resizeFactor = this.ActualHeight / bubbleSize.Height;
                    }

                    resizeSize = bubbleSize.Width * resizeFactor;
                    // The width is floored to whole pixels before it is compared with the current
                    // MaxWidth and assigned.
                    realResizeSize = Math.Floor(resizeSize);

                    if (realResizeSize != _splitterColumn.MaxWidth && realResizeSize > 0)
                    {
                        _splitterColumn.MaxWidth = realResizeSize;
                    }
                }
                else
                {
                    // Before the first layout ActualHeight is 0, and nothing is changed then.
                    if (this.ActualHeight > 0)
                    {
                    // When the content is too tall, the factor is below 1. Example: ActualHeight
                    // 300, panel 400 and desired width 600 give 0.75 and MaxWidth 450.
                    resizeFactor = this.ActualHeight / _panelContent.ActualHeight;
                    resizeSize = bubbleSize.Width * resizeFactor;
                    realResizeSize = Math.Floor(resizeSize);
                    }
                    else
                    {
                        return;
                    }


                    if (realResizeSize >= minbubbleWidth || resizeFactor >= 1)
                    {                        
                        _InnerContent.MaxHeight = Double.PositiveInfinity;
                        if (!(realResizeSize == _splitterColumn.MaxWidth))
                        {
                            _splitterColumn.MaxWidth = realResizeSize;
                        }
                    }
                    else if (realResizeSize < minbubbleWidth && resizeFactor < 1)
                    {
                        _splitterColumn.MaxWidth = minbubbleWidth;
                        _InnerContent.MaxHeight = this.ActualHeight - _footerContent.ActualHeight - 49;
                    }

                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Passt die akutelle Bubblegröße an
        /// </summary>
        /// <param name="currentSize">die aktuell existierende Bubblegröße</param>
        public void SetRealSize(Size currentSize)
        {
            // This is a no-op before the template is applied. Only the width of the given size is
            // used, as an absolute pixel width.
            if (_splitterColumn != null)
            {
                _splitterColumn.Width = new GridLength(currentSize.Width);
            }
        }

        /// <summary>
        /// Bildet das Standardverhalten ab.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is looked up by name. A missing or differently typed part stays null, and
            // the code that needs it is skipped.
            _resizableContainer = GetTemplateChild("PART_ResizableContainer") as Grid;

            if (_resizableContainer != null)
            {
                // SetCurrentValue keeps any binding on BubbleRealSizeGrid in place instead of
                // replacing it with a local value.
                SetCurrentValue(SiCResizeBubble.BubbleRealSizeGridProperty, _resizableContainer);
            }

            _gridSplitter = GetTemplateChild("PART_GridSplitter") as GridSplitter;

            if (_gridSplitter != null)
            {
                _gridSplitter.DragDelta += _gridSplitter_DragDelta;
            }
            _splitterColumn = GetTemplateChild("PART_SplitterColumn") as ColumnDefinition;
            _footerContent = GetTemplateChild("PART_Footer") as Grid;
            _panelContent = GetTemplateChild("PART_ContentPanel") as StackPanel;
            _InnerContent = GetTemplateChild("PART_ContentBubble") as ContentPresenter;
        }

        #endregion

        #region Event-Handler

        /// <summary>
        /// splitter Drag
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _gridSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.InvalidateMaxWidth();
            // IsDragged is only ever set to true in this class; nothing here resets it.
            this.IsDragged = true;
        }

        /// <summary>
        /// beim Resize wird die Höhe, sowie die Breite angepasst
        /// </summary>
        /// <param name="sender">auslösendes Objekt</param>
        /// <param name="e">zugehörige Argumente</param>
        private void ResizableContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.InvalidateMaxWidth();
        }

        /// <summary>
        /// Ändert die Höhe des Footers im linken resizable Footer
        /// </summary>
        /// <param name="sender">auslösendes Objekt</param>
        /// <param name="e">zugehörige Argumente</param>
        private void Footers_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only growth of the footer is handled; when it shrinks, the width cap stays as it is.
            if (e.NewSize.Height > e.PreviousSize.Height)
            {
                if (_resizableContainer != null)
                {
                    Size bubbleSize = _resizableContainer.DesiredSize;

                    // This runs only when the control's height equals the container's desired
                    // height.
                    if (this.ActualHeight.Equals(bubbleSize.Height))
                    {

                    double diff = e.NewSize.Height - e.PreviousSize.Height;
                    double resizeFactor = 0;
                    // The cap is scaled by the height left after the footer grew. Example: desired
                    // 400 x 300, ActualHeight 300 and footer growth 30 give 270 / 300 = 0.9 and
                    // MaxWidth 360.
                    double diffx = bubbleSize.Height - diff;
                    // If the growth uses up the whole height, or the desired width is under 350,
                    // the factor is 0. The result is then 0, and the check below keeps the old
                    // MaxWidth.
                    if (diffx > 0 && bubbleSize.Width >= minbubbleWidth)
                    {
                        resizeFactor = diffx / this.ActualHeight;
                    }
                    double resizeSize = bubbleSize.Width * resizeFactor;
                    double realResizeSize = Math.Floor(resizeSize);

                    if (realResizeSize != _splitterColumn.MaxWidth && realResizeSize > 0)
                    {
                        _splitterColumn.MaxWidth = realResizeSize;
                    }
                }
            }
        }
        }

        /// <summary>
        /// füllt die get/set-Parameter
        /// </summary>
        /// <param name="sender">auslösendes Objekt</param>
        /// <param name="e">zugehörige Argumente</param>
        private void SiCResizeBubble_Loaded(object sender, RoutedEventArgs e)
        {
            // The container and footer handlers and the first calculation need both parts. The
            // panel handler is attached on its own and shares the container's handler.
            if (_resizableContainer != null && _footerContent != null)
            {
                _resizableContainer.SizeChanged += ResizableContainer_SizeChanged;
                _footerContent.SizeChanged += Footers_SizeChanged;
                this.InvalidateMaxWidth();
            }
            if (_panelContent != null)
            {
                _panelContent.SizeChanged += ResizableContainer_SizeChanged;
            }
        }

        /// <summary>
        /// regelt die unloaded-Funktion
        /// </summary>
        /// <param name="sender">auslösendes Objekt</param>
        /// <param name="e">zugehörige Argumente</param>
        private void SiCResizeBubble_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_resizableContainer != null)
            {
                // The panel handler is only detached when the container exists too.
                _resizableContainer.SizeChanged -= this.ResizableContainer_SizeChanged;
                if (_panelContent != null)
                {
                    _panelContent.SizeChanged -= this.ResizableContainer_SizeChanged;
                }
            }
        }

        #endregion
    }
}
