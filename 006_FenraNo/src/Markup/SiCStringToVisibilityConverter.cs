namespace FenraNo.Markup
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Gibt <see cref="Visibility.Visible"/> wenn der Eingangswert nicht null oder leer ist, andernfalls <see cref="Visibility.Collapsed"/> 
    /// </summary>
    public class SiCStringToVisibilityConverter : MarkupExtension, IValueConverter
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
        /// Konvertiert eine Eingabe in die entsprechende Visibility.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Returns <see cref="Visibility.Visible"/> wenn der Eingangswert nicht null oder leer ist, andernfalls <see cref="Visibility.Collapsed"/> </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var s = value as string;
            // Non-string values collapse the element because the as-cast yields null.
            return string.IsNullOrEmpty(s) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
