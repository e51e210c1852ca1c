/*
 * Combines several bound values into one boolean for a multi-binding: the result is true only if
 * every value is a boolean true. The result can then be passed through a further converter.
 * ProvideValue returns the instance itself, so the converter can be written inline as a markup
 * extension.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    ///     Converts a list of boolean values to one boolean value by
    ///     combining all variables by "and"
    /// </summary>
    public class SiCAndConverter : MarkupExtension, IMultiValueConverter
    {
        #region Properties

        /// <summary>
        /// Optional converter applied to the combined boolean. When it is null, the raw boolean is
        /// returned.
        /// </summary>
        public IValueConverter ResultConverter { get; set; }

        #endregion Properties

        #region IMultiValueConverter Members

        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            bool result = true;
            foreach ( object value in values )
            {
                // Any value that is not a boolean, including null or
                // DependencyProperty.UnsetValue, counts as false. An empty values array yields
                // true. For example, {true, null} gives false.
                if ( !( value is bool ) || (bool)value == false )
                {
                    result = false;
                    break;
                }
            }
            if ( ResultConverter != null )
                return ResultConverter.Convert( result, targetType, parameter, culture );
            else
                return result;
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
        #endregion IMultiValueConverter Members

        #region MarkupExtension Members

        public override object ProvideValue( IServiceProvider serviceProvider )
        {
            return this;
        }
        #endregion MarkupExtension Members
    }
}
