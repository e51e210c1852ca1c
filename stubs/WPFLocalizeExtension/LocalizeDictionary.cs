// Stand-in for WPFLocalizeExtension's LocalizeDictionary (the WPF localization library, not served
// here): it holds the current culture, the default provider and the cultures all providers offer,
// and looks localized objects up through the provider.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using WPFLocalizeExtension.Providers;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary
    {
        private static readonly LocalizeDictionary instance = new LocalizeDictionary();

        private CultureInfo _culture;
        private bool _includeInvariantCulture = true;
        private ILocalizationProvider _defaultProvider;

        private LocalizeDictionary()
        {
            SetCurrentThreadCulture = true;
            MergedAvailableCultures = new ObservableCollection<CultureInfo> { CultureInfo.InvariantCulture };
        }

        public static LocalizeDictionary Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Raised after Culture changed; LocExtension refreshes its targets on it.
        /// </summary>
        internal event EventHandler CultureChanged;

        /// <summary>
        /// Until set, the current thread's UI culture. Setting it also sets the thread's cultures
        /// when SetCurrentThreadCulture is true.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture ?? Thread.CurrentThread.CurrentUICulture; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (Equals(_culture, value))
                    return;
                _culture = value;
                if (SetCurrentThreadCulture)
                {
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                }
                var handler = CultureChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        public bool SetCurrentThreadCulture { get; set; }

        /// <summary>
        /// Whether the invariant culture is offered in MergedAvailableCultures.
        /// </summary>
        public bool IncludeInvariantCulture
        {
            get { return _includeInvariantCulture; }
            set
            {
                _includeInvariantCulture = value;
                if (value)
                {
                    if (!MergedAvailableCultures.Contains(CultureInfo.InvariantCulture))
                        MergedAvailableCultures.Insert(0, CultureInfo.InvariantCulture);
                }
                else
                    MergedAvailableCultures.Remove(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Setting a provider merges its available cultures, now and as it finds more.
        /// </summary>
        public ILocalizationProvider DefaultProvider
        {
            get { return _defaultProvider; }
            set
            {
                if (_defaultProvider == value)
                    return;
                if (_defaultProvider != null && _defaultProvider.AvailableCultures != null)
                    _defaultProvider.AvailableCultures.CollectionChanged -= OnProviderCulturesChanged;
                _defaultProvider = value;
                if (value != null && value.AvailableCultures != null)
                {
                    value.AvailableCultures.CollectionChanged += OnProviderCulturesChanged;
                    MergeCultures(value.AvailableCultures);
                }
            }
        }

        public ObservableCollection<CultureInfo> MergedAvailableCultures { get; private set; }

        private void OnProviderCulturesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                MergeCultures(e.NewItems);
        }

        private void MergeCultures(System.Collections.IEnumerable cultures)
        {
            foreach (CultureInfo culture in cultures)
            {
                if (!MergedAvailableCultures.Contains(culture))
                    MergedAvailableCultures.Add(culture);
            }
        }

        /// <summary>
        /// Asks the default provider for "source:dictionary:key"; null without a provider.
        /// </summary>
        public object GetLocalizedObject(string source, string dictionary, string key, CultureInfo culture)
        {
            if (DefaultProvider == null)
                return null;
            return DefaultProvider.GetLocalizedObject(string.Format("{0}:{1}:{2}", source, dictionary, key), null, culture);
        }
    }
}
