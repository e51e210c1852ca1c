/*
 * Holds the geometry of one ring slice: outer and inner diameters stored as sizes, plus a start
 * angle and a sweep angle in degrees. The arc panel keeps one segment for itself and attaches one
 * to each child. Merge overlays only the usable sizes and non-NaN angles onto an existing value.
 * GetArcCenterPoint returns the point halfway between the inner and outer edges at the slice's
 * middle angle.
 */
using System.Windows;
using System.Windows.Media;

namespace FenraNo.Arc
{
    /// <summary>
    /// SiSArcSegment enthält Layout-Informationen auf ein Bogen.
    /// Der Segment ist um das Mittelpunkt einer Kreis definiert.
    /// Der Format verfährt wie eine TO-Donut ohne dessen innere Loch.
    /// </summary>
    public struct SiSArcSegment
    {
        /// <summary>
        /// Both sizes hold diameters, and GetArcCenterPoint reads only their Width.
        /// </summary>
        private System.Windows.Size _outlineSize;
        private System.Windows.Size _inlineSize;
        private double _startAngle;
        private double _sweepAngle;

        public Size OutlineSize
        {
            get => _outlineSize;
            set => _outlineSize = value;
        }

        public Size InlineSize
        {
            get => _inlineSize;
            set => _inlineSize = value;
        }

        public double StartAngle
        {
            get => _startAngle;
            set => _startAngle = value;
        }

        public double SweepAngle
        {
            get => _sweepAngle;
            set => _sweepAngle = value;
        }

        public SiSArcSegment(Size outlineSize, Size inlineSize, double startAngle, double sweepAngle)
        {
            _outlineSize = outlineSize;
            _inlineSize = inlineSize;
            _startAngle = startAngle;
            _sweepAngle = sweepAngle;
        }

        /// <summary>
        /// Radii are doubled into diameters: a radius of 100 gives a 200×200 size.
        /// </summary>
        public SiSArcSegment(double outlineRadius, double inlineRadius, double startAngle, double sweepAngle)
        {
            outlineRadius *= 2.0;
            inlineRadius *= 2.0;
            _outlineSize = new Size(outlineRadius, outlineRadius);
            _inlineSize = new Size(inlineRadius, inlineRadius);
            _startAngle = startAngle;
            _sweepAngle = sweepAngle;
        }

        /// <summary>
        /// double.Equals treats NaN as equal to NaN and Size.Empty equals itself, so two Empty
        /// segments compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SiSArcSegment)
            {
                SiSArcSegment seg = (SiSArcSegment) obj;

                if (!_startAngle.Equals(seg._startAngle))
                    return false;
                if (!_sweepAngle.Equals(seg._sweepAngle))
                    return false;
                if (_inlineSize != seg._inlineSize)
                    return false;
                if (_outlineSize != seg._outlineSize)
                    return false;

                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equal segments produce equal sums, so the hash stays consistent with Equals.
            return _startAngle.GetHashCode() + _sweepAngle.GetHashCode() + _inlineSize.GetHashCode() + _outlineSize.GetHashCode();
        }

        /// <summary>
        /// True only when both sizes are Size.Empty; the angles are not checked.
        /// </summary>
        public bool IsEmpty => _inlineSize.IsEmpty && _outlineSize.IsEmpty;

        public bool IsUseable => SiCArcGeometry.IsUseable(_inlineSize) && SiCArcGeometry.IsUseable(_outlineSize);

        /// <summary>
        /// A negative radius becomes a zero size and any other radius is doubled, so -5 gives 0×0
        /// and 40 gives 80×80.
        /// </summary>
        internal void Merge(double outlineRadius, double inlineRadius, double startAngle, double sweepAngle)
        {
            outlineRadius = outlineRadius < 0 ? 0 : outlineRadius * 2;
            inlineRadius = inlineRadius < 0 ? 0 : inlineRadius * 2;

            Merge(new Size(outlineRadius, outlineRadius), new Size(inlineRadius, inlineRadius), startAngle, sweepAngle);
        }

        /// <summary>
        /// Each part replaces the stored one only when usable or non-NaN, so NaN arguments keep the
        /// current angles.
        /// </summary>
        internal void Merge(Size outlineSize, Size inlineSize, double startAngle, double sweepAngle)
        {
            if (SiCArcGeometry.IsUseable(outlineSize)) _outlineSize = outlineSize;
            if (SiCArcGeometry.IsUseable(inlineSize)) _inlineSize = inlineSize;

            if (!double.IsNaN(startAngle)) _startAngle = startAngle;

            if (!double.IsNaN(sweepAngle)) _sweepAngle = sweepAngle;
        }


        #region Static Elements

        /// <summary>
        /// Both sizes are Size.Empty and both angles are NaN.
        /// </summary>
        private static SiSArcSegment s_empty = new SiSArcSegment(Size.Empty, Size.Empty, double.NaN, double.NaN);
        public static SiSArcSegment Empty => s_empty;

        /// <summary>
        /// Calculated den Mittelpunkt des Bogens.
        /// Beachtet wird die Größe und der Starwinkel.
        /// </summary>
        /// <param name="point">Fixum kann der Center verschoben werden.</param>
        /// <returns></returns>
        internal System.Windows.Point GetArcCenterPoint(System.Windows.Point point)
        {
            // An empty size contributes the origin in place of an edge point.
            System.Windows.Point arcCenterOuter = _outlineSize.IsEmpty ? new System.Windows.Point() : new System.Windows.Point(_outlineSize.Width / 2D, 0.0);
            System.Windows.Point arcCenterInner = _inlineSize.IsEmpty ? new System.Windows.Point() : new System.Windows.Point(_inlineSize.Width / 2D, 0.0);
            // RotateTransform takes degrees, and with the y axis pointing down, positive angles
            // turn clockwise on screen.
            RotateTransform rotate = new RotateTransform(_startAngle + _sweepAngle / 2D);
            arcCenterOuter = rotate.Transform(arcCenterOuter);
            arcCenterInner = rotate.Transform(arcCenterInner);

            // Midpoint of the rotated inner and outer points, moved by the given offset.
            return new System.Windows.Point(( arcCenterOuter.X - arcCenterInner.X) / 2.0 + arcCenterInner.X + point.X,
                                  (arcCenterOuter.Y - arcCenterInner.Y) / 2.0 + arcCenterInner.Y + point.Y);
        }

        #endregion
    }
}
