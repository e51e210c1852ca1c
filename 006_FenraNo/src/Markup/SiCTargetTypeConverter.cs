using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using System.ComponentModel;
using System.Globalization;

namespace FenraNo.Markup
{
    /// <summary>
    /// Provides an <see cref="IValueConverter"/> converting from one type 
    /// to another using <see cref="System.Convert"/>.
    /// </summary>
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class SiCTargetTypeConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Gets or sets the target type.
        /// The targettype is <see cref="Type"/>, which will
        /// be set as the <see cref="Binding.Converter"/> 
        /// using <see cref="System.Convert"/>.
        /// </summary>
        [ConstructorArgument("targetType")]
        public Type TargetType { get; set; }

        /// <summary>
        /// Without TargetType the binding's own target type is used.
        /// </summary>
        public SiCTargetTypeConverter()
        { }

        public SiCTargetTypeConverter(Type targetType)
        {
            TargetType = targetType;
        }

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

        #region IValueConverter Members
        /// <summary>
        /// Causes the converter to convert the value using <see cref="TypeDescriptor.GetConverter(Type)"/>
        /// technique and TypeDescriptorContext.PropertyDescriptor.Converter.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">parameter not used.</param>
        /// <param name="culture">culture not used.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An explicit TargetType overrides the type requested by the binding.
            if (TargetType != null)
                return Convert(value, TargetType);
            else
                return Convert(value, targetType);
        }


        /// <summary>
        /// Causes the converter to convert back the value using <see cref="System.Convert"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Converted source value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always uses the binding's source type and ignores TargetType.
            return Convert(value, targetType);
        }
        #endregion

        /// <summary>
        /// Convert the value using <see cref="TypeDescriptor.GetConverter(Type)"/>
        /// technique and TypeDescriptorContext.PropertyDescriptor.Converter.
        /// </summary>
        /// <param name="source">Value to convert</param>
        /// <param name="targetType">The type the source is converted into</param>
        /// <param name="typeDescriptorContext">The TypeConverter descriptor context</param>
        /// <returns>Converted source value.</returns>
        /// <exception cref="InvalidCastException">Impossible to convert</exception>
        /// <see cref="TypeDescriptor.GetConverter(Type)"/>
        public static object Convert(object source, Type targetType, ITypeDescriptorContext typeDescriptorContext = null)
        {
            //If no source specified then return the Unset value
            if (source == null)
                return DependencyProperty.UnsetValue;

            // If the value is of the expected type, return the value
            if (targetType == null || targetType.IsInstanceOfType(source))
            {
                // A null targetType or a value that already fits is returned as is.
                return source;
            }

            // Invariant culture gives stable parsing, e.g. "1.5" is read as 1.5 regardless of the
            // user locale.
            var culture = CultureInfo.InvariantCulture;

            TypeConverter converter = null;

            //If the TypeDescriptorContext is defined, use its property converter
            if (typeDescriptorContext != null && typeDescriptorContext.PropertyDescriptor != null)
                converter = typeDescriptorContext.PropertyDescriptor.Converter;

            //If nothing was found the converter is resolved
            //based on the type passed
            if (converter == null)
                converter = TypeDescriptor.GetConverter(targetType);

            //If the converter is not found, a InvalidCastException is thrown
            if (converter == null)
                throw new InvalidCastException(string.Format("Cannot find a TypeConverter for {0}", targetType));

            // A TypeConverter that can take the source type is used first, so string-to-enum or
            // string-to-Brush conversion works.
            if (converter.CanConvertFrom(typeDescriptorContext, source.GetType()))
                return converter.ConvertFrom(typeDescriptorContext, culture, source);

            // Fallback for IConvertible types; throws InvalidCastException or FormatException when
            // no conversion exists.
            return System.Convert.ChangeType(source, targetType, culture);
        }
    }
}
