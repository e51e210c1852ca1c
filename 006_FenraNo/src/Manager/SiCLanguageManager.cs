/*
 * Resolves localized strings by searching an ordered list of registered assembly and dictionary
 * pairs through LocalizeDictionary, and exposes the current culture and the available cultures.
 * Init installs RdLocalizationProvider as the default provider and sets the starting culture. That
 * provider calls back into TryRetrieveValue when a key arrives without an assembly part.
 * TranslateString and BindDependencyProperty both build on TryRetrieveValue, so the order of
 * AddResourceDictionary calls decides which dictionary wins when a key exists in several. Changing
 * CurrentCulture raises CultureChanged after the new culture is in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using FenraNo.Diagnostics;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using FenraNo.Manager.WPFLocalizeExtension.Providers;


namespace FenraNo.Manager
{
    public static class SiCLanguageManager
    {
        public static event EventHandler<CultureChangeEventArgs> CultureChanged;

        /// <summary>
        /// Registration order is search order: TryRetrieveValue returns the first dictionary that
        /// yields a non-blank string for a key.
        /// </summary>
        private static readonly List<StringDictionary> SearchDictionaries = new List<StringDictionary>();
        
        /// <summary>
        /// When true, a key found in no registered dictionary throws KeyNotFoundException from
        /// TryRetrieveValue instead of being traced. TranslateString and BindDependencyProperty are
        /// affected too.
        /// </summary>
        public static bool CrashOnKeyNotFound { get; set; }
        private static bool IsInitialized { get; set; }

        public static void AddResourceDictionary(string assembly, string dictionary)
        {
            StringDictionary dict = new StringDictionary { Assembly = assembly, Dictionary = dictionary };
            // Duplicates are judged by StringDictionary's own equality. An entry already present
            // is not added again, so it keeps its original place in the search order.
            if (SearchDictionaries.Contains(dict))
                return;
            SearchDictionaries.Add(dict);
        }

        static SiCLanguageManager()
        {
            IsInitialized = false;
        }

        public static string TranslateString(string key, string defaultValue = "")
        {
            // Null, empty or whitespace keys come back unchanged without a lookup, so defaultValue
            // is not used for them.
            if (string.IsNullOrWhiteSpace(key))
            {
                return key;
            }
            var strDictValue = TryRetrieveValue(key).Value;
            // A key with no value anywhere falls back to defaultValue, e.g.
            // TranslateString("Missing", "n/a") yields "n/a" when CrashOnKeyNotFound is false.
            return strDictValue ?? defaultValue;
        }

        public static StringDictionaryValue TryRetrieveValue(string key)
        {
            StringDictionaryValue dictionaryValue = new StringDictionaryValue();
            try
            {
                foreach (StringDictionary searchDictionary in SearchDictionaries)
                {
                    // A lookup that throws for one dictionary is ignored, and the search moves on
                    // to the next registered pair.
                    try
                    {
                        // A non-string resource becomes null through the as cast and is skipped
                        // just like a blank one.
                        string resValue = LocalizeDictionary.Instance.GetLocalizedObject(searchDictionary.Assembly, searchDictionary.Dictionary, key, LocalizeDictionary.Instance.Culture) as string;
                        if (string.IsNullOrWhiteSpace(resValue))
                        {
                            continue;
                        }
                        dictionaryValue.Value = resValue;
                        dictionaryValue.Assembly = searchDictionary.Assembly;
                        dictionaryValue.Dictionary = searchDictionary.Dictionary;
                        return dictionaryValue;
                    }
                    catch
                    {

                    }
                }

            }
            catch
            {

            }
            if (dictionaryValue.Value != null)
                return dictionaryValue;
            if (CrashOnKeyNotFound)
            {
                throw new KeyNotFoundException(key);
            }
            SiCLogger.Trace(string.Format("Failed to get the value for {0}", key));

            return dictionaryValue;
        }

        /// <summary>
        ///     Call this method to bind a Dependency Property via the Localization Manager
        /// </summary>
        /// <param name="key">Key as defined in the resource dictionary in the format of dictionaryName:Key</param>
        /// <param name="baseElement">The base element that has the dependency property. DependencyObject</param>
        /// <param name="property">The corresponding dependency property</param>
        /// <returns>Returns whether the binding is setup for the key provided.</returns>
        public static bool BindDependencyProperty(string key, DependencyObject baseElement, DependencyProperty property)
        {

            var value = TryRetrieveValue(key);
            bool blnResult = !string.IsNullOrEmpty(value.Value);
            if (!blnResult)
                return false;

            // The key is prefixed with the assembly and dictionary that matched, so the
            // LocExtension resolves against that dictionary directly rather than with an empty
            // assembly part.
            LocExtension locExtension = new LocExtension(string.Format("{0}:{1}:{2}", value.Assembly, value.Dictionary, key));
            blnResult = locExtension.SetBinding(baseElement, property);
            return blnResult;

            
        }

        public static IEnumerable<CultureInfo> AvailabileCultures
        {
            get
            {
                ObservableCollection<CultureInfo> availableCultures = LocalizeDictionary.Instance.MergedAvailableCultures ?? new ObservableCollection<CultureInfo>();
                // When the invariant culture is excluded, it is removed from the collection
                // obtained above before that collection is returned.
                if (!LocalizeDictionary.Instance.IncludeInvariantCulture)
                {
                    if (availableCultures.Contains(CultureInfo.InvariantCulture))
                    {
                        availableCultures.Remove(CultureInfo.InvariantCulture);
                    }
                }
                return availableCultures;
            }
        }
     

      

        public static CultureInfo CurrentCulture
        {
            get
            {
                return LocalizeDictionary.Instance.Culture;
            }
            set
            {
                // Assigning the current culture again does nothing, so CultureChanged fires only
                // on a real change.
                if (Equals(LocalizeDictionary.Instance.Culture, value))
                    return;
                CultureInfo oldCulture = LocalizeDictionary.Instance.Culture;
                LocalizeDictionary.Instance.Culture = value;
                CultureChangeEventArgs eventArgs = new CultureChangeEventArgs
                {
                    NewCultureInfo = value,
                    OldCultureInfo = oldCulture
                };
                var eventHandler = CultureChanged;
                if (eventHandler == null)
                    return;
                Delegate[] eventArray = eventHandler.GetInvocationList();
                foreach (var eventDelegate in eventArray)
                {                    
                    // Each handler receives a null sender plus the old and new cultures captured
                    // around the assignment.
                    eventDelegate.DynamicInvoke(null, eventArgs);                    
                }
            }
        }

        public static void Init(string cultureInfo)
        {
            // The provider and flags are set before the culture, so the first culture change
            // already goes through RdLocalizationProvider.
            LocalizeDictionary.Instance.IncludeInvariantCulture = false;
            LocalizeDictionary.Instance.SetCurrentThreadCulture = false;
            LocalizeDictionary.Instance.DefaultProvider = RdLocalizationProvider.Instance;
            // A null or unknown culture name makes the CultureInfo constructor throw. The error is
            // logged, the culture stays as it was, and IsInitialized is still set.
            try
            {
                CurrentCulture = new CultureInfo(cultureInfo);
            }
            catch (Exception)
            {
                SiCLogger.Debug("Failed to initialize default culture. We'll use neutral resources for now");
            }
            IsInitialized = true;
        }
    }
}
