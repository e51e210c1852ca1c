using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenraNo.DragDrop
{
    /// <summary>
    /// Default drag preview: a half transparent picture of the dragged element, in the element's
    /// size. For several dragged items a second picture lies offset behind the first.
    /// </summary>
    public class SiCDefaultDragDropAdorner : SiCDragDropAdornerBase
    {
        private const double MultipleItemsOffset = 6.0;

        public SiCDefaultDragDropAdorner(UIElement draggedElement, bool multipleItems)
        {
            Size size = draggedElement.RenderSize;
            Grid grid = new Grid();

            if (multipleItems)
            {
                grid.Children.Add(CreatePicture(draggedElement, size, new Thickness(MultipleItemsOffset, MultipleItemsOffset, 0, 0)));
            }
            grid.Children.Add(CreatePicture(draggedElement, size, new Thickness(0, 0, multipleItems ? MultipleItemsOffset : 0, multipleItems ? MultipleItemsOffset : 0)));

            Opacity = 0.7;
            Content = grid;
        }

        private static Rectangle CreatePicture(UIElement element, Size size, Thickness margin)
        {
            return new Rectangle
            {
                Width = size.Width,
                Height = size.Height,
                Margin = margin,
                Fill = new VisualBrush(element) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top }
            };
        }
    }
}
