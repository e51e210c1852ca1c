/*
 * Computes where two circles cross and where a circle crosses a line segment, using WPF Point
 * coordinates. Each method first moves the problem into a local frame. In that frame the first
 * circle's centre, or the segment's start, sits at the origin and the connecting direction lies
 * along the positive X axis. The method solves for the points there and maps them back with
 * TranslateRotateRadTranslate. An empty array means there is no intersection.
 */
using System;
using System.Linq;
using System.Windows;

namespace FenraNo.Geometry2D
{
    static class SiCGeoMath
    {
        public static Point[] CircleCircleCutPoints(Point cp1, double cr1, Point cp2, double cr2)
        {
            // http://en.wikipedia.org/wiki/Law_of_cosines

            double d = Distance(cp1, cp2);
            double r = cr1 + cr2;
            // Returns nothing when the circles are too far apart, when one lies inside the other,
            // or when they share a centre; the d == 0 case also keeps the later division by d from
            // running on zero. Example: cr1 = 3, cr2 = 1, d = 1 gives |3 - 1| = 2 > 1, so the
            // result is empty.
            if (d > r || d < Math.Abs(cr1 - cr2) || d == 0)
                return new Point[0];

            Point[] plist;
            // Only outer tangency takes this branch; inner tangency (d == |cr1 - cr2|) reaches the
            // else branch, where h comes out 0 and two equal points are returned.
            if (d == r)
            {
                plist = new Point[] { new Point(cr1, 0) };
            }
            else
            {
                double h = TriangleHeightA(d, cr1, cr2);
                // Distance along the centre line to the chord, from the law of cosines. Example: d
                // = 4, cr1 = cr2 = 3 gives x = (16 + 9 - 9) / 8 = 2 and h = sqrt(5) ≈ 2.236, which
                // matches sqrt(3² - 2²).
                double x = (d * d + cr1 * cr1 - cr2 * cr2) / (2.0 * d);

                plist = new Point[] {
                    new Point(x,  h),
                    new Point(x, -h)
                };
            }

            double rad = Math.Atan2(cp2.Y - cp1.Y, cp2.X - cp1.X);

            // Rotates the local points by the centre line's angle and then shifts them by cp1,
            // with no shift before the rotation.
            return TranslateRotateRadTranslate(new Point(), rad, cp1, plist);

        }

        /// <summary>
        /// Adds translate1, rotates by rad around the origin, then adds translate2. Points are
        /// structs, so assigning points[i].X writes into the caller's array, and that same array is
        /// returned.
        /// </summary>
        private static Point[] TranslateRotateRadTranslate(Point translate1, double rad, Point translate2, params Point[] points)
        {
            double cos = Math.Cos(rad);
            double sin = Math.Sin(rad);
            for (int i = 0; i < points.Length; i++)
            {
                var p = points[i];

                double x = p.X + translate1.X, y = p.Y + translate1.Y;

                points[i].X = cos * x - sin * y + translate2.X;
                points[i].Y = sin * x + cos * y + translate2.Y;
            }
            return points;
        }

        public static Point[] CircleLineCutPoints(Point cp, double cr, Point lp1, Point lp2)
        {
            // http://de.wikibooks.org/wiki/Mathe-Struktur_Vorkurs/_Schnitte_von_Geraden_und_Kreisen
            double ll = Distance(lp1, lp2);

            double rad = Math.Atan2(lp2.Y - lp1.Y, lp2.X - lp1.X);

            // Moves lp1 to the origin and rotates by -rad, so the segment runs from x = 0 to x =
            // pList[1].X on the X axis and pList[0] is the circle centre in that frame.
            var pList = TranslateRotateRadTranslate(new Point(-lp1.X, -lp1.Y), -rad,
                new Point(),
                new[] { cp, lp2 });

            // In this frame the absolute Y of the centre is its distance from the line.
            double ycp = Math.Abs(pList[0].Y);

            if (ycp > cr)
                return new Point[0];    // kein Schnitt (Abstand zwischen Linie und Mittelpunkt ist größer als der Radius der Kugel)

            double xcp = pList[0].X;
            if (ycp == cr)
            {
                // The single tangent point counts only if it lies between the segment's two ends.
                if (xcp >= Math.Min(0, pList[1].X) && xcp <= Math.Max(0, pList[1].X))
                    return TranslateRotateRadTranslate(new Point(), rad, lp1,
                        new Point(xcp, 0));
                else
                    return new Point[0];    // kein Schnitt (Linie ist außerhalb des Mittelpunkts der Kugel)

            }

            // Half the chord length, by Pythagoras from the radius and the centre's distance to
            // the line.
            double xCut = Math.Sqrt(cr * cr - ycp * ycp);

            Point p1 = new Point(xcp - xCut, 0), p2 = new Point(xcp + xCut, 0);
            double mp2 = Math.Max(0, pList[1].X);
            double mn2 = Math.Min(0, pList[1].X);

            double mp1 = Math.Max(p1.X, p2.X);
            double mn1 = Math.Min(p1.X, p2.X);
            // Both points lie within the segment, so both are returned; otherwise the branches
            // below return whichever single end of the chord falls inside. Example: segment (0,0)
            // to (10,0) and centre (10,0) with r = 2 give chord x values 8 and 12; only 8 lies in
            // [0, 10], so only p1 is returned.
            if (mn1 >= mn2 && mp1 <= mp2)
            {
                return TranslateRotateRadTranslate(new Point(), rad, lp1,
                    p1, p2);
            }
            else if (mn1 >= mn2 && mn1 <= mp2)
            {
                return TranslateRotateRadTranslate(new Point(), rad, lp1,
                    p1);
            }
            else if (mp1 <= mp2 && mp1 >= mn2)
            {
                return TranslateRotateRadTranslate(new Point(), rad, lp1,
                    p2);
            }

            return new Point[0];
        }



        /// <summary>
        /// Height onto side a of a triangle with sides a, b, c, from Heron's area times 2 / a.
        /// Max(0, …) turns a slightly negative product from rounding into 0. a must not be zero.
        /// </summary>
        public static double TriangleHeightA(double a, double b, double c)
        {
            // http://en.wikipedia.org/wiki/Heron%27s_formula
            // hA = sqrt(s·(s−a)·(s−b)·(s−c))·2/a
            // where s is the semiperimeter

            double ph = ((a) + (b) + (c)) / 2.0;
            double fh = Math.Sqrt(Math.Max(0, ph * (ph - (a)) * (ph - (b)) * (ph - (c))));
            return (fh * 2.0 / (a));
        }

        public static double Distance(Point cp1, Point cp2)
        {
            double dx = cp2.X - cp1.X;
            double dy = cp2.Y - cp1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
