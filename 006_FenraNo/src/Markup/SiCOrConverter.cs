using System;
using System.Text;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    /// OR Converter für boolsche Properties
    /// </summary>
    [MarkupExtensionReturnType(typeof(IMultiValueConverter))]    
    public class SiCOrConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// nachgeschalteter Converter
        /// </summary>
        public IValueConverter ResultConverter
        {
            get;
            set;
        }
        #region MarkupExtension
        /// <seealso cref="MarkupExtension.ProvideValue"/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        #endregion

        #region IMultiValueConverter Members
        /// <summary>
        /// 
        /// </summary>
        /// <param name="values">alle Werte müssen vom Typ bool sein.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool values, including null and UnsetValue, count as false; an empty array gives
            // false.
            bool result = false;
            foreach (object obj in values)
            {
                if (obj is bool && (bool)obj)
                {
                    result = true;
                    break;
                }
            }

            // Optional second stage, e.g. to turn the bool into a Visibility; it receives the
            // original targetType and parameter.
            if (ResultConverter!=null)
                return ResultConverter.Convert(result, targetType, parameter, culture);
            
            return result;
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
            throw new NotImplementedException();
        }
        #endregion
    }
}
