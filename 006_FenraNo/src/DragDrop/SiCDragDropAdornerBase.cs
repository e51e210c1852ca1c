using System.Windows;
using System.Windows.Controls;

namespace FenraNo.DragDrop
{
    /// <summary>
    /// The preview that SiCDragDropHelper moves with the mouse on its adorner canvas. A change of
    /// AdornerDropState moves the preview to the visual state of the same name ("CanDrop",
    /// "CannotDrop"). A custom preview is a subclass set as CustomDragDropControl.
    /// </summary>
    public class SiCDragDropAdornerBase : ContentControl
    {
        public static readonly DependencyProperty AdornerDropStateProperty = DependencyProperty.Register(
            "AdornerDropState", typeof(SiEDropState), typeof(SiCDragDropAdornerBase),
            new FrameworkPropertyMetadata(SiEDropState.CannotDrop, OnAdornerDropStateChanged));

        public SiEDropState AdornerDropState
        {
            get { return (SiEDropState)GetValue(AdornerDropStateProperty); }
            set { SetValue(AdornerDropStateProperty, value); }
        }

        private static void OnAdornerDropStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SiCDragDropAdornerBase adorner = (SiCDragDropAdornerBase)d;
            VisualStateManager.GoToState(adorner, e.NewValue.ToString(), true);
        }
    }
}
