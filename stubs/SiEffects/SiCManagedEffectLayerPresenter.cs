// Stands in for the effects renderer of another product (see SiCEffectsHelper.cs).
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace SiEffects.Behavior
{
    /// <summary>
    /// Effect layer whose sources are the elements marked with the ID in EffectSources.
    /// EffectSources is inherited, so setting it on a window reaches the presenter in the
    /// window's template.
    /// </summary>
    public class SiCManagedEffectLayerPresenter : SiCEffectLayer
    {
        public static readonly DependencyProperty EffectSourcesProperty = DependencyProperty.RegisterAttached(
            "EffectSources", typeof(object), typeof(SiCManagedEffectLayerPresenter),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnEffectSourcesChanged));

        public static object GetEffectSources(DependencyObject obj)
        {
            return obj.GetValue(EffectSourcesProperty);
        }

        public static void SetEffectSources(DependencyObject obj, object value)
        {
            obj.SetValue(EffectSourcesProperty, value);
        }

        public SiCManagedEffectLayerPresenter()
        {
            Loaded += (s, e) => { SiCEffectLayerManager.SourcesChanged += Manager_SourcesChanged; UpdateSources(); };
            Unloaded += (s, e) => SiCEffectLayerManager.SourcesChanged -= Manager_SourcesChanged;
        }

        private static void OnEffectSourcesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SiCManagedEffectLayerPresenter presenter = d as SiCManagedEffectLayerPresenter;
            if (presenter != null)
                presenter.UpdateSources();
        }

        private void Manager_SourcesChanged(object sender, EventArgs e)
        {
            UpdateSources();
        }

        /// <summary>
        /// Without an ID the sources are left as they are, so they can be filled directly.
        /// </summary>
        private void UpdateSources()
        {
            object id = GetValue(EffectSourcesProperty);
            if (id == null)
                return;
            ObservableCollection<SiEffects.SiCEffectSource> sources = new ObservableCollection<SiEffects.SiCEffectSource>();
            foreach (FrameworkElement element in SiCEffectLayerManager.GetSources(id))
                sources.Add(new SiEffects.SiCEffectSource(element, 1, null));
            SetCurrentValue(SourcesProperty, sources);
        }
    }
}
