using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    /// Provides an <see cref="IMultiValueConverter"/> which returns the
    /// first non-null, non-DependencyProperty.UnsetValue value.
    /// </summary>
    [MarkupExtensionReturnType(typeof(IMultiValueConverter))]
    public class SiCNotNullMultiConverter : MarkupExtension, IMultiValueConverter
    {
        
        #region MarkupExtension
        /// <summary>
        /// Returns 'this' instance as a value for the markup extension.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        /// <seealso cref="MarkupExtension.ProvideValue"/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        #endregion

        #region IMultiValueConverter Members
        /// <summary>
        /// Returns the first non-null, non-DependencyProperty.UnsetValue value.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Earlier bindings have priority; order of the values array defines the fallback
            // order.
            for (int i = 0; i < values.Length; i++)
            {
                object obj = values[i];
                if (obj != null && obj != DependencyProperty.UnsetValue) return obj;
            }
            
            // With no usable value the binding falls back as if unset.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// ConvertBack wird nicht abgedeckt UnsupportedMethodesException..
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
