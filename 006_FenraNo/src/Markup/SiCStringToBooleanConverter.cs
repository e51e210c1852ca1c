namespace FenraNo.Markup
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Gibt <c>true</c> zurück wenn der Eingangswert nicht null oder ein leerer String ist.
    /// </summary>
    public class SiCStringToBooleanConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Gibt diese Instanz als Wert der Markup-Extension zurück.
        /// </summary>
        /// <param name="serviceProvider">The format service provider.</param>
        /// <returns>Diese Instanz.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Konvertiert eine Eingabe in einem boolschen Wert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Returns <c>true</c> wenn der Eingangswert nicht null oder leer ist</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-string values, including numbers, give false because the as-cast yields null.
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
