using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace FenraNo.BackgroundEffect
{
    /// <summary>
    /// Registry of the visuals marked with IsRenderTarget, which a visual binding with
    /// EVisualBindingSource.RenderTarget can bind to, by Name or by "#index" in marking order.
    /// </summary>
    public static class SiCRenderTarget
    {
        public static readonly DependencyProperty IsRenderTargetProperty = DependencyProperty.RegisterAttached(
            "IsRenderTarget", typeof(bool), typeof(SiCRenderTarget), new PropertyMetadata(false, OnIsRenderTargetChanged));

        public static bool GetIsRenderTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsRenderTargetProperty);
        }

        public static void SetIsRenderTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsRenderTargetProperty, value);
        }

        /// <summary>
        /// Raised whenever a render target is added or removed.
        /// </summary>
        public static event EventHandler RenderTargetsChanged;

        private static readonly List<WeakReference> s_renderTargets = new List<WeakReference>();

        private static void OnIsRenderTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Visual visual = d as Visual;
            if (visual == null)
                return;

            s_renderTargets.RemoveAll(w => !w.IsAlive || w.Target == visual);
            if ((bool)e.NewValue)
                s_renderTargets.Add(new WeakReference(visual));

            EventHandler handler = RenderTargetsChanged;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }

        /// <summary>
        /// "#n" gives the n-th living render target; any other name the target with that Name.
        /// Null when there is none.
        /// </summary>
        public static Visual GetRenderTargetByName(string name)
        {
            List<Visual> targets = new List<Visual>();
            foreach (WeakReference w in s_renderTargets)
            {
                Visual v = w.Target as Visual;
                if (v != null)
                    targets.Add(v);
            }

            int index;
            if (name != null && name.StartsWith("#") && int.TryParse(name.Substring(1), out index))
                return index >= 0 && index < targets.Count ? targets[index] : null;

            foreach (Visual v in targets)
            {
                FrameworkElement fe = v as FrameworkElement;
                if (fe != null && fe.Name == name)
                    return v;
            }
            return null;
        }
    }
}
