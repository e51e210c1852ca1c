using System;
using System.Windows;

namespace FenraNo.Arc
{
    /// <summary>
    /// Arc calculations for SiCArcPanel and SiSArcSegment.
    /// </summary>
    public static class SiCArcGeometry
    {
        public static bool IsNaN(double value)
        {
            return double.IsNaN(value);
        }

        /// <summary>
        /// A size can be used when it is not empty and both sides are finite and not negative.
        /// </summary>
        public static bool IsUseable(Size size)
        {
            return !size.IsEmpty
                && !double.IsNaN(size.Width) && !double.IsInfinity(size.Width)
                && !double.IsNaN(size.Height) && !double.IsInfinity(size.Height);
        }

        /// <summary>
        /// Works out a panel's actual segment. Every value that is not set (NaN) is taken from the
        /// segment given by the parent: the outline radius, else half the smaller side of the
        /// render size (for Left or Right alignment half the height, so the ring spans the panel's
        /// height); the ring width, else a full disc (inner radius 0); the start angle, else 0; the
        /// sweep angle, else a full circle. The sweep is multiplied by sweepScale.
        /// Example: render size 200 x 100, nothing set, no parent segment: outline 100 x 100,
        /// inline 0 x 0, start 0, sweep 360.
        /// </summary>
        public static SiSArcSegment CalcArcSegment(SiSArcSegment parentSegment, Size renderSize, double outlineRadius, double ringWidth,
                                                   double startAngle, double sweepAngle, double sweepScale, HorizontalAlignment alignment)
        {
            Size outlineSize;
            if (!IsNaN(outlineRadius) && outlineRadius >= 0)
                outlineSize = new Size(outlineRadius * 2, outlineRadius * 2);
            else if (IsUseable(parentSegment.OutlineSize))
                outlineSize = parentSegment.OutlineSize;
            else if (IsUseable(renderSize))
            {
                double diameter = (alignment == HorizontalAlignment.Left || alignment == HorizontalAlignment.Right)
                    ? renderSize.Height
                    : Math.Min(renderSize.Width, renderSize.Height);
                outlineSize = new Size(diameter, diameter);
            }
            else
                outlineSize = new Size(0, 0);

            Size inlineSize;
            if (!IsNaN(ringWidth))
            {
                double inner = Math.Max(0, outlineSize.Width - ringWidth * 2);
                inlineSize = new Size(inner, inner);
            }
            else if (IsUseable(parentSegment.InlineSize))
                inlineSize = parentSegment.InlineSize;
            else
                inlineSize = new Size(0, 0);

            if (IsNaN(startAngle))
                startAngle = IsNaN(parentSegment.StartAngle) ? 0 : parentSegment.StartAngle;
            if (IsNaN(sweepAngle))
                sweepAngle = IsNaN(parentSegment.SweepAngle) ? 360 : parentSegment.SweepAngle;
            if (!IsNaN(sweepScale))
                sweepAngle *= sweepScale;

            return new SiSArcSegment(outlineSize, inlineSize, startAngle, sweepAngle);
        }
    }
}
