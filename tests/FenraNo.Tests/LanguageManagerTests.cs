/*
 * Checks SiCLanguageManager against LocalizeDictionary, with a TextProvider over a fixed table as
 * the default provider. The test registers two dictionaries under "App" and switches the culture
 * three times, counting CultureChanged events. It then looks texts up directly, with a fallback,
 * and with the crash switch on. The provider, handler and switch are all process-wide, so the
 * finally block puts them back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using FenraNo.Manager;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Providers;
using Xunit;

namespace FenraNo.Tests
{
    // RdLocalizationProvider loads XAML dictionaries (PresentationFramework), which Mono lacks, so
    // these tests hand LocalizeDictionary a provider over fixed texts.
    public class LanguageManagerTests
    {
        /// <summary>
        /// Only GetLocalizedObject does any work; the events are never raised and AvailableCultures
        /// stays empty.
        /// </summary>
        private class TextProvider : ILocalizationProvider
        {
            public readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

            public FullyQualifiedResourceKeyBase GetFullyQualifiedResourceKey(string key, DependencyObject target)
            {
                return new FullyQualifiedResourceKey(key);
            }

            public object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture)
            {
                string text;
                // The lookup key is the culture name, "|" and the full key: de-DE with
                // "App:Extra:Title" gives "de-DE|App:Extra:Title", which yields "Titel". A missing
                // entry returns null, which counts as not found.
                return Texts.TryGetValue(culture.Name + "|" + key, out text) ? text : null;
            }

            public ObservableCollection<CultureInfo> AvailableCultures { get; } = new ObservableCollection<CultureInfo>();

            public event ProviderChangedEventHandler ProviderChanged;
            public event ProviderErrorEventHandler ProviderError;
            public event ValueChangedEventHandler ValueChanged;
        }

        [Fact]
        public void Texts_ComeFromTheFirstDictionaryHoldingThemInTheCurrentCulture()
        {
            var provider = new TextProvider();
            // Main holds only a blank text in de-DE, yet the expected result is "Titel" from
            // Extra, so a blank text does not count as holding the key.
            provider.Texts["de-DE|App:Main:Title"] = " ";
            provider.Texts["de-DE|App:Extra:Title"] = "Titel";
            provider.Texts["en-US|App:Extra:Title"] = "Title";
            // This keeps the provider's culture changes from altering the test thread's culture.
            LocalizeDictionary.Instance.SetCurrentThreadCulture = false;
            LocalizeDictionary.Instance.DefaultProvider = provider;
            SiCLanguageManager.AddResourceDictionary("App", "Main");
            SiCLanguageManager.AddResourceDictionary("App", "Extra");

            var changes = new List<CultureChangeEventArgs>();
            System.EventHandler<CultureChangeEventArgs> handler = (s, e) => changes.Add(e);
            SiCLanguageManager.CultureChanged += handler;
            try
            {
                SiCLanguageManager.CurrentCulture = new CultureInfo("en-US");
                SiCLanguageManager.CurrentCulture = new CultureInfo("de-DE");
                // Assigning the culture that is already current raises no event, so three
                // assignments give two changes.
                SiCLanguageManager.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(2, changes.Count);
                Assert.Equal("en-US", changes[1].OldCultureInfo.Name);
                Assert.Equal("de-DE", changes[1].NewCultureInfo.Name);

                Assert.Equal("Titel", SiCLanguageManager.TranslateString("Title"));
                Assert.Equal("Extra", SiCLanguageManager.TryRetrieveValue("Title").Dictionary);
                // An unknown key with a default gives back the default instead of throwing.
                Assert.Equal("fallback", SiCLanguageManager.TranslateString("Unknown", "fallback"));

                // This switch is static, so it is reset in finally before other tests run.
                SiCLanguageManager.CrashOnKeyNotFound = true;
                Assert.Throws<KeyNotFoundException>(() => SiCLanguageManager.TranslateString("Unknown"));
            }
            finally
            {
                SiCLanguageManager.CrashOnKeyNotFound = false;
                SiCLanguageManager.CultureChanged -= handler;
                LocalizeDictionary.Instance.DefaultProvider = null;
            }
        }
    }
}
