/*
 * Turns a bound value into a resource key and returns the resource that key names, with layered
 * fallbacks. Convert builds the key from StringFormat, RegexPattern and TypeInTargetAssembly.
 * FindResource resolves it through a SiCResourceSelectorContext when one was given, or through the
 * application resources otherwise. The result is returned only if it fits the target type.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace FenraNo.Markup
{
    public class SiCResourceSelectorConverter : IValueConverter
    {
        private SiCResourceSelectorContext _resourceContext;
        private Regex _regex;

        internal SiCResourceSelectorConverter(SiCResourceSelectorContext resourceContext)
        {
            this._resourceContext = resourceContext;
        }

        public SiCResourceSelectorConverter()
        {
        }

        public SiCResourceSelectorConverter(string format)
        {
            this.StringFormat = format;
        }

        public string StringFormat { get; set; }
        public Type TypeInTargetAssembly { get; set; }
        public object DefaultValue { get; set; }
        public object DefaultKey { get; set; }
        public string RegexPattern 
        {
            get { return _regex != null ? _regex.ToString() : null; }
            set
            {
                // Setting the same pattern again keeps the existing Regex. A new pattern is
                // compiled here, so a malformed one throws when it is set.
                if (this.RegexPattern == value)
                    return;
                _regex = value == null ? null : new Regex(value);
            }
        }
        public string RegexReplacement { get; set; }

        private object FindResource(object key, Type targetType, object parameter)
        {
            if (key == null)
                return DependencyProperty.UnsetValue;
            
            string skey = key as string;
            if (skey != null)
            {
                // String keys starting with IDS, in any letter case, go to
                // SiCLanguageManager.TranslateString instead of a resource lookup.
                if (skey.StartsWith("IDS", StringComparison.OrdinalIgnoreCase))
                {
                    return FenraNo.Manager.SiCLanguageManager.TranslateString(skey, null);
                }
            }

            object value = this._resourceContext != null ? this._resourceContext.TryFindResource(key) : Application.Current.TryFindResource(key);
            return value;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object key;
            string format = this.StringFormat;
            // With neither a format nor a regex, the raw value is the key. Otherwise it is
            // formatted, so the regex always receives a string. For example, format "Icon_{0}"
            // with value "Save" gives "Icon_Save".
            if (format == null && _regex == null)
            {
                key = value;
            }
            else
            {
                if (string.IsNullOrEmpty(format))
                    format = "{0}";
                key = string.Format(format, value);
            }
            if (_regex != null)
                key = _regex.Replace((string)key, this.RegexReplacement ?? string.Empty);
            Type typeInTargetAssembly = TypeInTargetAssembly;
            if (typeInTargetAssembly != null)
                key = new ComponentResourceKey(typeInTargetAssembly, key);
            object val = FindResource(key, targetType, parameter);
            if (targetType.IsInstanceOfType(val))
            {
                return val;
            }
            if (this.DefaultKey != null)
            {
                val = FindResource(this.DefaultKey, targetType, parameter);
                if (targetType.IsInstanceOfType(val))
                    return val;
            }
            if (DefaultValue != null)
                return DefaultValue;
            // For string targets the text falls back from the last resource found (including one
            // found through DefaultKey) to the input value, then to the key.
            if (targetType == typeof(string))
                return System.Convert.ToString((val == DependencyProperty.UnsetValue ? null : val) ?? value ?? key);
            if (value == null)
                return DependencyProperty.UnsetValue;
            if (targetType.IsInstanceOfType(value))
                return value;
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
