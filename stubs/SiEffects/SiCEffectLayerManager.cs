// Stands in for the effects renderer of another product (see SiCEffectsHelper.cs).
using System.Collections.Generic;
using System.Windows;

namespace SiEffects.Behavior
{
    /// <summary>
    /// Marks elements as effect sources under an ID. A SiCManagedEffectLayerPresenter whose
    /// EffectSources is the same ID draws them.
    /// </summary>
    public static class SiCEffectLayerManager
    {
        public static readonly DependencyProperty EffectLayerSourceIDProperty = DependencyProperty.RegisterAttached(
            "EffectLayerSourceID", typeof(object), typeof(SiCEffectLayerManager), new PropertyMetadata(null, OnEffectLayerSourceIDChanged));

        public static object GetEffectLayerSourceID(DependencyObject obj)
        {
            return obj.GetValue(EffectLayerSourceIDProperty);
        }

        public static void SetEffectLayerSourceID(DependencyObject obj, object value)
        {
            obj.SetValue(EffectLayerSourceIDProperty, value);
        }

        private static readonly List<System.WeakReference> s_sources = new List<System.WeakReference>();

        internal static event System.EventHandler SourcesChanged;

        private static void OnEffectLayerSourceIDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            s_sources.RemoveAll(w => !w.IsAlive || w.Target == d);
            if (e.NewValue != null && d is FrameworkElement)
                s_sources.Add(new System.WeakReference(d));
            System.EventHandler handler = SourcesChanged;
            if (handler != null)
                handler(null, System.EventArgs.Empty);
        }

        /// <summary>
        /// The living elements marked with id.
        /// </summary>
        internal static List<FrameworkElement> GetSources(object id)
        {
            List<FrameworkElement> result = new List<FrameworkElement>();
            if (id == null)
                return result;
            foreach (System.WeakReference w in s_sources)
            {
                FrameworkElement element = w.Target as FrameworkElement;
                if (element != null && Equals(element.GetValue(EffectLayerSourceIDProperty), id))
                    result.Add(element);
            }
            return result;
        }
    }
}
