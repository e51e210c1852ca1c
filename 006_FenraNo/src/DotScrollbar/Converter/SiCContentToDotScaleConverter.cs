/*
 * Divides a current content width by the width a visual needs, giving the scale factor for the dot
 * scrollbar. Because it is also a markup extension that returns itself, it can be written inline
 * as a binding converter.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenraNo.DotScrollbar.Converter
{
    public class SiCContentToDotScaleConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// value: aktuelle ContentWidth
        /// parameter: notwendige Width des Visuals
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or zero parameter yields UnsetValue, so the binding falls back instead of
            // dividing by zero.
            if (parameter == null || this.AsDouble(parameter) == 0)
                return DependencyProperty.UnsetValue;

            // For example, a value of 600 and a parameter of "200" give 3.0. String inputs are
            // parsed with the current culture.
            return this.AsDouble(value) / this.AsDouble(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException(); 
        }
        
        private double AsDouble(object value)
        {
            string svalue;

            svalue = value as string;
            if (svalue != null)
            {
                return Double.Parse(svalue);
            }
            else
            {
                return (double)value; 
            }
        }
    }
}
