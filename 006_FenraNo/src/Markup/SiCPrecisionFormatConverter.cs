using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;


namespace FenraNo.Markup
{

    /// <summary>
    /// Provides an <see cref="IMultiValueConverter"/> which returns
    /// a string, formatted according to a value.
    /// </summary>
    /// <remarks>
    /// The Values provided to the Convert methode must be as follows:
    /// The Value in
    /// Index 0 = Flag (if it is a boolean with value false, the converter returns String.Empty)
    /// Index 1 = Precision
    /// Index 2 = Value
    /// Index 3 = Unit
    /// 
    /// If the precision is UnsetValue or null, the value is formatted without precision
    /// </remarks>
    [MarkupExtensionReturnType(typeof(IMultiValueConverter))]
    public class SiCPrecisionFormatConverter : MarkupExtension, IMultiValueConverter
    {
        #region IMultiValueConverter Members
        /// <summary>
        /// values[0] is the show flag; the rest are passed on as format arguments, so at least two
        /// values are required.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //erstelle Values. Das das 0te Element aus der Liste nicht benötigt wird,
            //wird es rausgenommen..
            //
            string sFormat;

            //erstelle Liste mit den reellen Parametern (Values)
            object[] testvalues = new object[values.Length-1];

            // Shifts off the flag, e.g. {true, 2, 3.14159, "mm"} becomes {2, 3.14159, "mm"}.
            for (int i = 0; i < values.Length - 1; i++)
            {
                testvalues[i] = values[i + 1];
            }

            if (testvalues[0] == null || testvalues[0] == DependencyProperty.UnsetValue)
            {
                // Without a precision the value uses default formatting; the unit is appended only
                // when exactly three arguments remain.
                sFormat = "{1}" + (testvalues.Length == 3 ? " {2}" : string.Empty);
            }
            else
            {

                // Builds a fixed-point format from the precision, e.g. precision 2 gives "{1:F2}
                // {2}" and 3.14159 becomes "3.14 mm".
                sFormat = "{1:F" + testvalues[0] + "}" +
                    (testvalues.Length == 3 ? " {2}" : string.Empty);
            }

            // Prüfe, ob 0te Eintrag ein boolean ist und ob so, ob er false liefert, wenn 
            // dann wird ein Leerstring zurückgegeben.
            //
            if (values[0] is bool)
            {
                // Only a bool false hides the text; a flag that is not bool, such as null, still
                // formats.
                return ((bool)(values[0]) ? String.Format(sFormat, testvalues) : string.Empty);
            }

            // String.Format uses the current thread culture, not the culture argument.
            return String.Format(sFormat, testvalues);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
        #region MarkupExtension
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        #endregion
    }
}
