/*
 * Builds the button outline as one filled, closed figure traced clockwise from the top edge:
 * across the top, down the right end as an arrow tip or two rounded corners, back along the
 * bottom, and up the left end as an arrow notch or two rounded corners. Each end is chosen on its
 * own, so an arrow end and a rounded end can be mixed. The figure is built anew whenever
 * DefiningGeometry is read, and AffectsRender on the four properties makes WPF draw it again when
 * one changes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenraNo.CustomControls.Shapes
{
    /// <summary>
    /// Outline of an arrow button, as used by the step menu and the toggle button container:
    /// HasStartArrow cuts an arrow notch into the left end, HasEndArrow makes the right end an
    /// arrow tip. A flat end is rounded by its corner radius. The properties are inherited, so
    /// they can be set on the button that holds the shape in its template.
    /// </summary>
    public class SiCArrowButtonShape : Shape
    {
        public static readonly DependencyProperty HasStartArrowProperty = DependencyProperty.RegisterAttached(
            "HasStartArrow", typeof(bool), typeof(SiCArrowButtonShape),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HasEndArrowProperty = DependencyProperty.RegisterAttached(
            "HasEndArrow", typeof(bool), typeof(SiCArrowButtonShape),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// When drawing, the radius is clamped to 0 through half the height, so a negative value
        /// gives a square corner and a large one a semicircular end.
        /// </summary>
        public static readonly DependencyProperty StartCornerRadiusProperty = DependencyProperty.RegisterAttached(
            "StartCornerRadius", typeof(double), typeof(SiCArrowButtonShape),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndCornerRadiusProperty = DependencyProperty.RegisterAttached(
            "EndCornerRadius", typeof(double), typeof(SiCArrowButtonShape),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        public bool HasStartArrow
        {
            get { return (bool)GetValue(HasStartArrowProperty); }
            set { SetValue(HasStartArrowProperty, value); }
        }

        public bool HasEndArrow
        {
            get { return (bool)GetValue(HasEndArrowProperty); }
            set { SetValue(HasEndArrowProperty, value); }
        }

        public double StartCornerRadius
        {
            get { return (double)GetValue(StartCornerRadiusProperty); }
            set { SetValue(StartCornerRadiusProperty, value); }
        }

        public double EndCornerRadius
        {
            get { return (double)GetValue(EndCornerRadiusProperty); }
            set { SetValue(EndCornerRadiusProperty, value); }
        }

        /// <summary>
        /// The arrow is half the height deep. Example: 100 x 40 with both arrows gives the points
        /// (0,0) (80,0) (100,20) (80,40) (0,40) (20,20).
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                double width = ActualWidth;
                double height = ActualHeight;
                // A NaN or non-positive size, as before the first layout, draws nothing.
                if (double.IsNaN(width) || double.IsNaN(height) || width <= 0 || height <= 0)
                    return Geometry.Empty;

                // Capping the depth at half the width keeps opposite arrows from crossing.
                // Example: 30 x 40 with both arrows gives depth 15, so the notch point (15,20)
                // lies straight below the tip's base at x 15.
                double depth = Math.Min(height / 2, width / 2);
                // Example: height 40 and StartCornerRadius 30 give 20, a semicircular left end; a
                // negative value gives 0.
                double startRadius = Math.Max(0, Math.Min(StartCornerRadius, height / 2));
                double endRadius = Math.Max(0, Math.Min(EndCornerRadius, height / 2));

                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    if (HasStartArrow)
                    {
                        // With a start arrow the figure begins at the top left corner; otherwise
                        // it begins just after the top left rounding, which the last arc draws.
                        ctx.BeginFigure(new Point(0, 0), true, true);
                    }
                    else
                    {
                        ctx.BeginFigure(new Point(startRadius, 0), true, true);
                    }

                    if (HasEndArrow)
                    {
                        ctx.LineTo(new Point(width - depth, 0), true, true);
                        ctx.LineTo(new Point(width, height / 2), true, true);
                        ctx.LineTo(new Point(width - depth, height), true, true);
                    }
                    else
                    {
                        ctx.LineTo(new Point(width - endRadius, 0), true, true);
                        // In screen coordinates y grows downward, so these clockwise arcs bulge
                        // outward and round the top right and bottom right corners.
                        ctx.ArcTo(new Point(width, endRadius), new Size(endRadius, endRadius), 0, false, SweepDirection.Clockwise, true, true);
                        ctx.LineTo(new Point(width, height - endRadius), true, true);
                        ctx.ArcTo(new Point(width - endRadius, height), new Size(endRadius, endRadius), 0, false, SweepDirection.Clockwise, true, true);
                    }

                    if (HasStartArrow)
                    {
                        ctx.LineTo(new Point(0, height), true, true);
                        // The notch point lies depth inside the left edge at half height;
                        // BeginFigure's isClosed argument joins it back to (0,0).
                        ctx.LineTo(new Point(depth, height / 2), true, true);
                    }
                    else
                    {
                        ctx.LineTo(new Point(startRadius, height), true, true);
                        ctx.ArcTo(new Point(0, height - startRadius), new Size(startRadius, startRadius), 0, false, SweepDirection.Clockwise, true, true);
                        ctx.LineTo(new Point(0, startRadius), true, true);
                        ctx.ArcTo(new Point(startRadius, 0), new Size(startRadius, startRadius), 0, false, SweepDirection.Clockwise, true, true);
                    }
                }
                // Freezing makes the geometry immutable, so WPF need not track it for changes.
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
