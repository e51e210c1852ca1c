using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Providers;

namespace FenraNo.Manager.WPFLocalizeExtension.Providers
{
    /// <summary>
    /// This class is the default ILocalizationProvider implementation. 
    /// </summary>
    public sealed class RdLocalizationProvider : DependencyObject, ILocalizationProvider  
    {
        #region Reflection

        /// <summary>
        /// Locks accessing the instance.
        /// </summary>
        static object InstanceLock = new object();

        /// <summary>
        /// Lazily created under double-checked locking in Instance.
        /// </summary>
        private static RdLocalizationProvider instance;

        /// <summary>
        /// A singleton instance of this class.
        /// </summary>
        public static RdLocalizationProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (InstanceLock)
                    {
                        if (instance == null) instance = new RdLocalizationProvider();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Loaded dictionaries keyed by pack path plus culture; a null value records a failed load
        /// so it is not retried.
        /// </summary>
        private readonly Dictionary<KeyValuePair<string, CultureInfo>, ResourceDictionary> resourceDictionaryDict =
            new Dictionary<KeyValuePair<string, CultureInfo>, ResourceDictionary>();

        private readonly ReaderWriterLock resourceDictionaryLock = new ReaderWriterLock();

        #endregion

        /// <summary>
        /// Creates a new default ILocalizationController object.
        /// </summary>
        private RdLocalizationProvider()
        {
            // The invariant culture is included only if LocalizeDictionary allowed it at
            // construction time.
            this.AvailableCultures = LocalizeDictionary.Instance.IncludeInvariantCulture ? new ObservableCollection<CultureInfo>() { CultureInfo.InvariantCulture } : new ObservableCollection<CultureInfo>();
        }

        // holds the available cultures
        public ObservableCollection<CultureInfo> AvailableCultures
        {
            get;
            private set;
        }

        /// <summary>
        /// Get the key in the form of assembly:Dictionary:key
        /// </summary>
        /// <param name="key">Invent key for the resource. This key is not part of any resource, but ONLY this class</param>
        /// <param name="target">Dependency object that has its value bound</param>
        /// <returns>
        /// Returns full resource key in the form of assembly:Dictionary:key
        /// </returns>
        /// <seealso cref="ILocalizationProvider">ILocalizationProvider.GetFullyQualifiedResourceKey</seealso>
        public FullyQualifiedResourceKeyBase GetFullyQualifiedResourceKey(string key, DependencyObject target)
        {
            // Key parsing is taken from the resx provider so both providers read
            // "assembly:dictionary:key" the same way.
            return ResxLocalizationProvider.Instance.GetFullyQualifiedResourceKey(key, target);
        }
        /// <summary>
        /// Method for firing the ProviderError event.
        /// </summary>
        /// <param name="target">The target object that has a localization assigned</param>
        /// <param name="key">The key that couldn't be found.</param>
        /// <param name="message">A message that describes the localization problem.</param>
        private void OnProviderError(DependencyObject target, string key, string message)
        {
            if (ProviderError != null) ProviderError(this, new ProviderErrorEventArgs(target, key, message));
        }

        /// <summary>
        /// Method that returns a located and existing Resource Dictionary or creates one.
        /// </summary>
        /// <param name="resourceAssembly">Assembly name where it is located.</param>
        /// <param name="resourceDictionary">Dictionary name.</param>
        /// <param name="culture">Culture of the resource</param>
        /// <returns>Returns a resource dictionary object.</returns>
        private ResourceDictionary GetResourceDictionary(string resourceAssembly, string resourceDictionary, CultureInfo culture)
        {
            try
            {
                // Registers the "pack" scheme so pack URIs can be built before WPF's Application
                // has registered it itself.
                if (!UriParser.IsKnownScheme("pack"))
                    UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            catch
            {
                // ignored
            }
            // Reader lock is upgraded below on a cache miss; ReleaseLock in finally frees
            // whichever level is held.
            resourceDictionaryLock.AcquireReaderLock(int.MaxValue);

            try
            {
                // Example: assembly "Ui", dictionary "Texts" gives "/Ui;component/Texts.xaml".
                string fileName = String.Format("/{0};component/{1}.xaml", resourceAssembly, resourceDictionary);

                if (resourceDictionaryDict.ContainsKey(new KeyValuePair<string, CultureInfo>(fileName, culture)))
                {
                    // A cached null for a failed load is returned as null, and the caller's
                    // indexer then throws.
                    return resourceDictionaryDict[new KeyValuePair<string, CultureInfo>(fileName, culture)];
                }
                else
                {
                    // Do this in advance to prevent from a deadlock 
                    // caused by the threaded resource dictionary loading
                    resourceDictionaryLock.UpgradeToWriterLock(int.MaxValue);

                    Uri resourcePath = new Uri(fileName, UriKind.RelativeOrAbsolute);
                    try
                    {
                        // Setting Source loads the XAML synchronously; a load failure is stored as
                        // null.
                        ResourceDictionary resDict = new ResourceDictionary { Source = resourcePath };
                        resourceDictionaryDict.Add(new KeyValuePair<string, CultureInfo>(fileName, culture), resDict);
                        // Culture discovery runs again on every new load, so AvailableCultures can
                        // receive the same culture more than once.
                        MergeAvailabileCultures(resourceAssembly);
                        return resDict;
                    }
                    catch
                    {
                        resourceDictionaryDict.Add(new KeyValuePair<string, CultureInfo>(fileName, culture), null);
                    }
                    
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                resourceDictionaryLock.ReleaseLock();
            }
            return null;
        }

        /// <summary>
        /// Use this method to merge the available cultures for this assembly.
        /// Problem here is, that the languages can be anywhere along the
        /// entry assembly. We have to find all available resource dictionaries of languages
        /// and then put them all into the list of cultures which are available.
        /// </summary>
        /// <param name="resourceAssembly"></param>
        private void MergeAvailabileCultures(string resourceAssembly)
        {
            // Satellite assemblies are looked for as "<culture name>/<assembly>.resources.dll"
            // beside this assembly, e.g. "de-DE/Ui.resources.dll".
            string assemblyToLookFor = string.Format("{0}.resources.dll", resourceAssembly);
            string entryPoint = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (entryPoint == null)
                return;
            // Probes the file system once per known culture, so each call costs one File.Exists
            // per culture.
            IEnumerable<CultureInfo> cultures = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(c => File.Exists(Path.Combine(Path.Combine(entryPoint, c.Name), assemblyToLookFor)));
            foreach (var currentCulture in cultures)
            {
                AvailableCultures.Add(currentCulture);
            }
        }


        /// <summary>
        /// This method tries to locate resources via the given key. When the key isn't containing any static related
        /// information like Assembly, dictionary etc. then it will tried to find the key itself in any SearchDictionaries
        /// That could be from anywhere, it could be controls dictionary as well.
        /// </summary>
        /// <param name="key">Key in the form of assembly:Dictionary:key or if no assembly and dictionary defined, only the key</param>
        /// <param name="target">Dependency object that has the localization value binded</param>
        /// <param name="culture">Culture of the localized value to look for</param>
        /// <returns>Returns a localized object/string which is preceded with the given key. Might be null, if it couldn't be found.</returns>
        /// <seealso cref="ILocalizationProvider">ILocalizationProvider.GetLocalizedObject</seealso>
        public object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture)
        {
            // Set current culture
            if (LocalizeDictionary.Instance.SetCurrentThreadCulture)
            {
                // The UI culture is always set to the requested culture; the formatting culture
                // only when LocalizeDictionary asks for it.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Thread.CurrentThread.CurrentUICulture = culture;

            string resourceAssembly;
            string resourceDictionary;
            ResourceDictionary resDict;

            // Parse the key in the form of: (assembly:)(Dictionary:)Key
            ResxLocalizationProvider.ParseKey(key, out resourceAssembly, out resourceDictionary, out key);

            if (string.IsNullOrEmpty(resourceAssembly))
            {
                // A bare key is resolved through the manager's search dictionaries, which this
                // provider also serves.
                var strDictValue = SiCLanguageManager.TryRetrieveValue(key);
                resourceAssembly = strDictValue.Assembly;
                resourceDictionary = strDictValue.Dictionary;
            }
            // Check values
            if (string.IsNullOrWhiteSpace(resourceAssembly))
            {
                OnProviderError(target, key, "No assembly provided.");
                return null;
            }
            else if (string.IsNullOrEmpty(resourceDictionary))
            {
                OnProviderError(target, key, "No dictionary provided.");
                return null;
            }
            else if (string.IsNullOrEmpty(key))
            {
                OnProviderError(target, key, "No key provided.");
                return null;
            }

            try
            {
                resDict = GetResourceDictionary(resourceAssembly, resourceDictionary, culture);
                // A key absent from the dictionary, or a null cached dictionary, throws here and
                // is reported through ProviderError.
                return resDict[key];
            }
            catch (Exception e)
            {
                OnProviderError(target, key, "Error retrieving the resource manager\r\n" + e.Message);
                return null;
            }

        }

        // Events
        #region ILocalizationProvider Members

        /// <summary>
        /// Implementation of the ProviderChanged event.
        /// </summary>
        public event ProviderChangedEventHandler ProviderChanged;

        /// <summary>
        /// Implementation of the ProviderError event.
        /// </summary>
        public event ProviderErrorEventHandler ProviderError;

        /// <summary>
        /// Implements the ValueChanged event.
        /// </summary>
        public event ValueChangedEventHandler ValueChanged;

        #endregion

    }
}
