using System.Windows;
using System.Windows.Controls;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Content shown in a bubble whose tip points at ConnectorPoint.
    /// </summary>
    public class SiCBubble : ContentControl
    {
        /// <summary>
        /// Point the bubble's tip points at, relative to the bubble. Inherited, so elements in the
        /// bubble's template (and owners that add themselves, such as SiCStepMenu) see it.
        /// </summary>
        public static readonly DependencyProperty ConnectorPointProperty = DependencyProperty.RegisterAttached(
            "ConnectorPoint", typeof(Point), typeof(SiCBubble),
            new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        static SiCBubble()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCBubble), new FrameworkPropertyMetadata(typeof(SiCBubble)));
        }

        public Point ConnectorPoint
        {
            get { return (Point)GetValue(ConnectorPointProperty); }
            set { SetValue(ConnectorPointProperty, value); }
        }

        public static Point GetConnectorPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(ConnectorPointProperty);
        }

        public static void SetConnectorPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(ConnectorPointProperty, value);
        }
    }
}
