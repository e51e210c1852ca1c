using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Keeps the document point under the mouse in place while SiCFlowDocumentViewer zooms or its
    /// pages change. UpdateMouseCoords records the mouse position (the middle of the view when the
    /// mouse is outside) and the share of the content that lies under it; when the content's size
    /// changes afterwards, the scroll viewer is moved so that the same share lies under the same
    /// position again.
    /// </summary>
    internal class SiCFlowDocumentViewerHelper
    {
        private FrameworkElement _owner;
        private ScrollViewer _scrollViewer;
        private FrameworkElement _viewportContent;

        private bool _hasMouseCoords;
        private Point _mouseInScrollViewer;
        private Point _relativeContentPoint;

        public void Attach(FrameworkElement owner, ScrollViewer scrollViewer, FrameworkElement viewportContent)
        {
            _owner = owner;
            _scrollViewer = scrollViewer;
            _viewportContent = viewportContent;
            if (_viewportContent != null)
                _viewportContent.SizeChanged += ViewportContent_SizeChanged;
        }

        public void Detach()
        {
            if (_viewportContent != null)
                _viewportContent.SizeChanged -= ViewportContent_SizeChanged;
            _owner = null;
            _scrollViewer = null;
            _viewportContent = null;
            _hasMouseCoords = false;
        }

        public void UpdateMouseCoords()
        {
            _hasMouseCoords = false;
            if (_scrollViewer == null || _viewportContent == null || _viewportContent.ActualWidth <= 0 || _viewportContent.ActualHeight <= 0)
                return;

            Point mouse = Mouse.GetPosition(_scrollViewer);
            if (mouse.X < 0 || mouse.Y < 0 || mouse.X > _scrollViewer.ViewportWidth || mouse.Y > _scrollViewer.ViewportHeight)
                mouse = new Point(_scrollViewer.ViewportWidth / 2, _scrollViewer.ViewportHeight / 2);

            Point content = _scrollViewer.TranslatePoint(mouse, _viewportContent);
            _mouseInScrollViewer = mouse;
            _relativeContentPoint = new Point(content.X / _viewportContent.ActualWidth, content.Y / _viewportContent.ActualHeight);
            _hasMouseCoords = true;
        }

        private void ViewportContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!_hasMouseCoords || _scrollViewer == null)
                return;

            _hasMouseCoords = false;
            _scrollViewer.ScrollToHorizontalOffset(_relativeContentPoint.X * e.NewSize.Width - _mouseInScrollViewer.X);
            _scrollViewer.ScrollToVerticalOffset(_relativeContentPoint.Y * e.NewSize.Height - _mouseInScrollViewer.Y);
        }
    }
}
