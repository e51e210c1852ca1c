// Stand-in for the provider part of WPFLocalizeExtension (the WPF localization library, not served
// here): the provider interface with its events, the fully qualified key and the key parsing of the
// resx provider. Only what FenraNo's SiCLanguageManager and RdLocalizationProvider call.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;

namespace WPFLocalizeExtension.Providers
{
    public delegate void ProviderChangedEventHandler(object sender, ProviderChangedEventArgs args);

    public delegate void ProviderErrorEventHandler(object sender, ProviderErrorEventArgs args);

    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs args);

    public class ProviderChangedEventArgs : EventArgs
    {
    }

    public class ValueChangedEventArgs : EventArgs
    {
    }

    public class ProviderErrorEventArgs : EventArgs
    {
        public ProviderErrorEventArgs(DependencyObject target, string key, string message)
        {
            Target = target;
            Key = key;
            Message = message;
        }

        public DependencyObject Target { get; private set; }
        public string Key { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>
    /// A provider resolves "assembly:dictionary:key" keys to localized objects for a culture.
    /// </summary>
    public interface ILocalizationProvider
    {
        FullyQualifiedResourceKeyBase GetFullyQualifiedResourceKey(string key, DependencyObject target);

        object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture);

        ObservableCollection<CultureInfo> AvailableCultures { get; }

        event ProviderChangedEventHandler ProviderChanged;

        event ProviderErrorEventHandler ProviderError;

        event ValueChangedEventHandler ValueChanged;
    }

    public abstract class FullyQualifiedResourceKeyBase
    {
    }

    /// <summary>
    /// A key split into its parts; ToString joins the parts that are set with ':'.
    /// </summary>
    public class FullyQualifiedResourceKey : FullyQualifiedResourceKeyBase
    {
        public FullyQualifiedResourceKey(string key, string assembly = null, string dictionary = null)
        {
            Key = key;
            Assembly = assembly;
            Dictionary = dictionary;
        }

        public string Key { get; private set; }
        public string Assembly { get; private set; }
        public string Dictionary { get; private set; }

        public override string ToString()
        {
            return (string.IsNullOrEmpty(Assembly) ? "" : Assembly + ":")
                + (string.IsNullOrEmpty(Dictionary) ? "" : Dictionary + ":")
                + Key;
        }
    }

    public class ResxLocalizationProvider
    {
        private static readonly ResxLocalizationProvider instance = new ResxLocalizationProvider();

        private ResxLocalizationProvider()
        {
        }

        public static ResxLocalizationProvider Instance
        {
            get { return instance; }
        }

        public FullyQualifiedResourceKeyBase GetFullyQualifiedResourceKey(string key, DependencyObject target)
        {
            string assembly, dictionary;
            ParseKey(key, out assembly, out dictionary, out key);
            return new FullyQualifiedResourceKey(key, assembly, dictionary);
        }

        /// <summary>
        /// Splits "(assembly:)(dictionary:)key": three parts give all three, two parts give
        /// dictionary and key, one part only the key; missing or empty parts come back as null.
        /// </summary>
        public static void ParseKey(string inKey, out string outAssembly, out string outDict, out string outKey)
        {
            outAssembly = null;
            outDict = null;
            outKey = null;

            if (string.IsNullOrEmpty(inKey))
                return;

            string[] split = inKey.Trim().Split(':');

            if (split.Length >= 3)
            {
                outAssembly = split[0];
                outDict = split[1];
                outKey = string.Join(":", split, 2, split.Length - 2);
            }
            else if (split.Length == 2)
            {
                outDict = split[0];
                outKey = split[1];
            }
            else
            {
                outKey = split[0];
            }

            if (outAssembly == string.Empty) outAssembly = null;
            if (outDict == string.Empty) outDict = null;
            if (outKey == string.Empty) outKey = null;
        }
    }
}
