/*
 * Converts a double to a GridLength and back for XAML bindings. NaN becomes one star, so the row
 * or column fills the remaining space, and any other number becomes that many pixels.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    public class SiCGridLengthConverter : MarkupExtension, IValueConverter
    {
        #region IValueConverter Members

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value is double)
            {
                if (double.IsNaN((double)value)) 
                    return new GridLength(1, GridUnitType.Star);
                 else 
                     return new GridLength((double)value, GridUnitType.Pixel);
            }
            else
            {
                // Any non-double value, null included, throws.
                throw new System.InvalidCastException("Cannot cast value to double");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Unboxing throws if the value is not a GridLength. A pixel length returns its value,
            // while a star or Auto length returns NaN.
            GridLength gridLengthInstance = (GridLength)value;

            if (gridLengthInstance.IsAbsolute) return gridLengthInstance.Value;

            return double.NaN;
        }
        #endregion
    }
}
