using System;

namespace FenraNo
{
    public static class SiCDoubleExtensions
    {
        #region Fields and Properties

        #region Fields

        /// <summary>
        /// Close to the spacing of doubles near 1.0; AreClose scales it by the size of the
        /// operands.
        /// </summary>
        internal const double EPSILON = 2.220446049250313E-16;

        #endregion

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns a Boolean that indicates whether the value provided in <paramref name="value1"/> is greater than or close by the value of <paramref name="value2"/>.
        /// </summary>
        /// <param name="value1">First <see cref="double"/> value.</param>
        /// <param name="value2">Second <see cref="double"/> value.</param>
        /// <returns>True if the <paramref name="value1"/> is greater than or close by the value of <paramref name="value2"/>; otherwise, false.</returns>
        public static bool GreaterThanOrClose(this double value1, double value2)
        {
            return (value1 > value2 || value1.AreClose(value2));
        }

        /// <summary>
        /// Returns a value that indicates whether the specified numbers are approximately equal.
        /// </summary>
        /// <param name="value1">The first <see langword="double"/> to compare.</param>
        /// <param name="value2">The second <see langword="double"/> to compare.</param>
        /// <returns><see langword="true"/> if <paramref name="value1"/> and 
        /// <paramref name="value2"/> are close according to the definition below; 
        /// otherwise, <see langword="false"/>.</returns>
        /// <remarks>
        /// The method uses a special epsilon for the precision. It is multiplied by sum plus ten.
        /// </remarks>
        public static bool AreClose(this double value1, double value2)
        {
            // Exact equality is tested first, which covers infinities of the same sign, where the
            // subtraction below would give NaN.
            bool AreVeryClose = false;
            //Crucial! Do not just replace this structure by Math.Abs(value1-value2)..., because
            //JIT is dump enough to always get exactly 0.0 when the comparison is made on itself!
            if (value1 == value2) { AreVeryClose = true; }
            else
            {
                // The tolerance grows with magnitude, and the +10 keeps it non-zero near 0.
                // Example: for 1.0 and 1.0 + 1e-16, eps = 12 * 2.22e-16 ≈ 2.66e-15, so the values
                // count as close.
                double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * EPSILON;
                double delta = value1 - value2;
                // NaN never compares as close, even to itself, because every comparison with NaN
                // is false.
                AreVeryClose = (-eps < delta && eps > delta);
            }
            return AreVeryClose;
        }

        /// <summary>
        /// Returns a Boolean that indicates whether the value provided in <paramref name="value1"/> is less than or close by the value of <paramref name="value2"/>.
        /// </summary>
        /// <param name="value1">First <see cref="double"/> value.</param>
        /// <param name="value2">Second <see cref="double"/> value.</param>
        /// <returns>True if the <paramref name="value1"/> is less than or close by the value of <paramref name="value2"/>; otherwise, false.</returns>
        public static bool LessThanOrClose(this double value1, double value2)
        {
            return (value1 < value2 || value1.AreClose(value2));
        }

        #endregion

    }
}
