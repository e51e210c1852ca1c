using System.Text;
using System.Text.RegularExpressions;

namespace FenraNo
{
    public static class SiCStringExtensions
    {
        /// <summary>
        /// Built lazily on first use and then reused for every later call.
        /// </summary>
        private static Regex _placeholderRegex;

        /// <summary>
        /// Determines whether <paramref name="format"/> contains any placeholders.
        /// </summary>
        /// <param name="format">The format string to be checked.</param>
        /// <returns><c>True</c> if <paramref name="format"/> contains any placeholders; otherwise, <c>false</c>.</returns>
        public static bool ContainsPlaceholders(this string format)
        {
            bool ret = false;

            // Null, empty or whitespace-only input returns false without touching the regex.
            if (!string.IsNullOrWhiteSpace(format))
            {
                if (_placeholderRegex == null)
                {
                    StringBuilder placeholderPattern = new StringBuilder();

                    // Matches "{0}" or "{12:N2}". Escaped "{{0}}" still contains "{0}" and counts
                    // as a placeholder, and alignment as in "{0,5}" does not match.
                    placeholderPattern.Append("\\{"); // opening curly brace
                    placeholderPattern.Append("[0-9]+"); // placeholder index
                    placeholderPattern.Append("(\\:[^\\}]+)?"); // placeholder format
                    placeholderPattern.Append("\\}"); // closing curly brace

                    _placeholderRegex = new Regex(placeholderPattern.ToString());
                }

                ret = _placeholderRegex.IsMatch(format);
            }

            return ret;
        }

        /// <summary>
        /// Indicates whether the specified string is <c>null</c> or an <c>System.String.Empty</c> string.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns><c>true</c> if <paramref name="value"/> is null reference or an <c>System.String.Empty</c> string; otherwise, <c>false</c>.</returns>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Indicates whether a specified string is <c>null</c>, empty, or consists only of white-space characters.
        /// </summary>
        /// <param name="value">The string to test</param>
        /// <returns><c>true</c> if the <paramref name="value"/> parameter is <c>null</c> or <c>System.String.Empty</c>, or if <paramref name="value"/> consists exclusively of white-space characters.</returns>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
