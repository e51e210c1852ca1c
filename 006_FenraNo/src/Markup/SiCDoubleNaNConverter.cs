using System;
using System.Globalization;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    /// Converter der aus 'NaN', 'PositiveInfinity' und 'NegativeInfinity' einen anderen Double-Wert machen kann..
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class SiCDoubleNaNConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Replacement values returned for NaN, +Infinity and -Infinity; default to the same
        /// special values, so the converter passes them through unchanged until set.
        /// </summary>
        private double _naNValue;
        private double _positiveInfinityValue;
        private double _negativeInfinityValue;

        /// <summary>
        /// Gets/Sets NaNValue
        /// </summary>
        [DefaultValue(double.NaN)]
        public double NaNValue
        {
            get { return _naNValue; }
            set { _naNValue = value; }
        }

        [DefaultValue(double.PositiveInfinity)]
        public double PositiveInfinityValue
        {
            get { return _positiveInfinityValue; }
            set { _positiveInfinityValue = value; }
        }
        [DefaultValue(double.NegativeInfinity)]
        public double NegativeInfinityValue
        {
            get { return _negativeInfinityValue; }
            set { _negativeInfinityValue = value; }
        }

        /// <summary>
        /// Konstruktor.<para/>
        /// Setzt `NaNValue` auf 'double.NaN', `PositiveInfinityValue` auf 'double.PositiveInfinity' und `NegativeInfinityValue` auf 'double.NegativeInfinity'.
        /// </summary>
        public SiCDoubleNaNConverter()
        {
            this.NaNValue = double.NaN;
            this.PositiveInfinityValue = double.PositiveInfinity;
            this.NegativeInfinityValue = double.NegativeInfinity;
        }

        /// <summary>
        /// Konstruktor. alle Optionalen `_negativeInfinityValue`, `_positiveInfinityValue` und `_naNValue` werden hier auf 'value' gesetzt..
        /// </summary>
        /// <param name="value">Default-Value für 'PositiveInfiity', 'NegativeInfinity' und 'NaNInfinity'</param>
        public SiCDoubleNaNConverter(double value)
        {
            // One value replaces all three special cases, e.g. SiCDoubleNaNConverter(0) turns NaN
            // and both infinities into 0.
            this.NegativeInfinityValue = this.PositiveInfinityValue = this.NaNValue = value;
            
        }

        #region IValueConverter Members

        /// <summary>
        /// Returning itself lets the converter be used inline as a markup extension in XAML.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// wandelt den übergebene Wert in einen Alternativen um, wenn es sich um einen NaN/positive Infinity/Negative Infinity- Wert handelt.
        /// </summary>
        /// <param name="value">Der zu konvertierende Wert.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                double d = (double)value;
                // Infinities are tested before NaN; the order does not matter because these cases
                // never overlap.
                if (double.IsNegativeInfinity(d)) return this.NegativeInfinityValue;
                if (double.IsPositiveInfinity(d)) return this.PositiveInfinityValue;
                if (double.IsNaN(d)) return this.NaNValue;
            }
            else if (value == null)
            {
                // UnsetValue makes the binding use its FallbackValue or the property default
                // instead of null.
                return DependencyProperty.UnsetValue;
            }
            
            // Finite doubles and non-double values are returned unchanged.
            return value;
        }
        
        /// <summary>
        /// leitet back den übergebene Wert wieder, Muss gerade für Interface-Implementierung noch einmal drin gelassen werden..
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Replacement is one-way; converted values are not turned back into NaN or Infinity.
            return value;
        }
        #endregion
    }
}
