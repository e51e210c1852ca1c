using FenraNo.Markup;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenraNo.Converter
{
    /// <summary>
    /// Markupextension as converter that handles multiple incoming values vor equality by any given compareValue
    /// or if none is given by values[0], returns trueValue or falseValue.
    /// <example>Used to disable a button up from second element in a listbox, call like:
    /// "&lt;Button IsEnabled="{Binding ElementName=MyListBox, Path=Items, Converter={exConv:SiCEqualityToValueMultiConverterExtension FalseValue=True,CompareValue={x:Static sys:Int32.MaxValue}}}" /&gt;"
    /// </example>
    /// </summary>
    public class SiCEqualityToValueMultiConverterExtension : MarkupExtension, System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// If set to Null and UseCompareValueIfNull is given this is not used. Otherwise this value is used for comparison.
        /// </summary>
        [DefaultValue(null)]
        public Object CompareValue { get; set; }

        [DefaultValue(false)]
        public Boolean UseCompareValueIfNull { get; set; }

        [DefaultValue(false)]
        public Object FalseValue { get; set; }

        [DefaultValue(true)]
        public Object TrueValue { get; set; }

        #region Konstruktor

        public SiCEqualityToValueMultiConverterExtension()
        {
            this.CompareValue = null;
            this.UseCompareValueIfNull = false;
            this.TrueValue = true;
            this.FalseValue = false;
        }
        #endregion Konstruktor

        /// <summary>
        /// Returns itself, so each XAML use is a separate converter instance with its own settings.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Returns TrueValue when every value equals cmpVal by object.Equals. By default cmpVal is
        /// values[0], which means all values must equal each other. Example: {2, 2} gives
        /// TrueValue, while CompareValue 2 with {2, 3} gives FalseValue. Boxed values of different
        /// types, such as int 2 and long 2, count as unequal.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            #region Eingabe prüfen

            if (values == null || values.Length == 0)
                return DependencyProperty.UnsetValue;

            // A null CompareValue is compared against only when UseCompareValueIfNull is set.
            var useCompareValue = this.CompareValue != null || this.UseCompareValueIfNull;

            object cmpVal;
            if (useCompareValue)
                cmpVal = CompareValue;
            else
                cmpVal = values[0];

            var retVal = values.All(value => object.Equals(value, cmpVal)) ? this.TrueValue : this.FalseValue;

            // A null result for a value-type target, or a result of an unassignable type, goes
            // through SiCTargetTypeConverter. An example is the default bool result bound to a
            // Visibility target.
            var isTargetTypeNotMatched = retVal == null && targetType.IsValueType ||
                retVal != null && !targetType.IsAssignableFrom(retVal.GetType());
            if (isTargetTypeNotMatched)
                return SiCTargetTypeConverter.Convert(retVal, targetType, null);

            return retVal;

            #endregion Eingabe prüfen
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only.
            throw new NotSupportedException();
        }
    }
}
