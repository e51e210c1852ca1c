using System;
using System.Windows;
using System.Windows.Media;

namespace FenraNo.Behaviors
{
    /// <summary>
    /// this class are for making effects dynamic, e.g. , if ToolTip or Expander are collapsed then the expander can change between 
    /// cached and the non cached state, to render the old effect from cache and speed up performance. 
    /// 
    /// To use these declare the following attributes in the control, that become the effect.
    ///         behaviors:SiCDynamicCache.CacheEnabled="{Binding ElementName=exp, Path=IsExpanded}" 
    ///         behaviors:SiCDynamicCache.CacheMode="{StaticResource CacheModeAndFillCollection}"
    /// 
    /// <code>
    ///  &lt;ToolTip 
    ///         behaviors:SiCDynamicCache.CacheEnabled="{Binding ElementName=exp, Path=IsExpanded}" 
    ///         behaviors:SiCDynamicCache.CacheMode="{StaticResource CacheModeAndFillCollection}" .../&gt;
    /// </code>
    /// </summary>
    public class SiCDynamicCache
    {
        /// <summary>
        /// Global switch read in both change handlers; when it is false, changes to the attached
        /// properties have no effect on CacheMode.
        /// </summary>
        public static bool UseDynamicCache
        {
            get { return _useDynamicCache; }
            set { _useDynamicCache = value; }
        }
        private static Boolean _useDynamicCache = true;

        #region CacheMode

        public static CacheMode GetCacheMode(DependencyObject obj)
        {
            return (CacheMode)obj.GetValue(CacheModeProperty);
        }

        public static void SetCacheMode(DependencyObject obj, CacheMode value)
        {
            obj.SetValue(CacheModeProperty, value);
        }

        public static readonly DependencyProperty CacheModeProperty = DependencyProperty.RegisterAttached("CacheMode", typeof(CacheMode), typeof(SiCDynamicCache), new FrameworkPropertyMetadata(null, CacheModePropertyChanged));

        private static void CacheModePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (_useDynamicCache)
                SetCache(sender, (CacheMode)args.OldValue, (CacheMode)args.NewValue, GetCacheEnabled(sender));
        }

        #endregion CacheMode

        #region CacheEnabled

        public static bool GetCacheEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(CacheEnabledProperty);
        }

        public static void SetCacheEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(CacheEnabledProperty, value);
        }

        public static readonly DependencyProperty CacheEnabledProperty =
            DependencyProperty.RegisterAttached("CacheEnabled", typeof(bool), typeof(SiCDynamicCache),
            new FrameworkPropertyMetadata(false, CacheEnabledPropertyChanged));

        private static void CacheEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (_useDynamicCache)
            {
                CacheMode cacheMode = GetCacheMode(sender);
                // The same mode is passed as old and new, so only the on/off state changes and the
                // mode comparison in SetCache keeps a custom CacheMode in place.
                SetCache(sender, cacheMode, cacheMode, (bool)args.NewValue);
            }
        }

        #endregion CacheEnabled

        private static void SetCache(DependencyObject sender, CacheMode oldMode, CacheMode newMode, bool cacheOn)
        {
            UIElement uiElement = sender as UIElement;

            if (uiElement != null && (newMode != null || oldMode != null))
            {
                // Only apply the new cache mode if the element already uses the old cache mode.
                // This allows custom overrides to be applied permanently, meaning they won't get
                // reset to null every time this property changes.
                CacheMode cacheMode = uiElement.CacheMode;

                if (cacheOn)
                {
                    // Replaces only an empty mode or the mode this behavior set earlier; any other
                    // mode counts as a custom override and is left alone.
                    if (cacheMode == null || (cacheMode == oldMode && oldMode != newMode))
                    {
                        uiElement.CacheMode = newMode;
                        
                        // Descendants only get the cache enabled if this element does not cache itself.
                        cacheOn = newMode == null;
                    }
                }
                else
                {
                    // Removes only the mode this behavior set, which keeps a custom override.
                    if (cacheMode == oldMode)
                    {
                        uiElement.CacheMode = null;
                    }
                }
            }

            int childrenCount = VisualTreeHelper.GetChildrenCount(sender);

            // Walks the direct children only; each SetCurrentValue below fires the change handler
            // on the child, which carries the recursion down the tree.
            for (int i = childrenCount - 1; i >= 0; i--)
            {
                DependencyObject child = VisualTreeHelper.GetChild(sender, i);

                if (child != null)
                {
                    bool cacheEnabledOverridden = false;

                    if (!cacheOn)
                    {
                        // When disabling, only children that have the cache enabled are updated.
                        cacheEnabledOverridden = GetCacheEnabled(child);

                        if (!cacheEnabledOverridden)
                        {
                            continue;
                        }
                    }

                    // Don't override values that were not set as current values.
                    if (cacheEnabledOverridden && !DependencyPropertyHelper.GetValueSource(child, CacheEnabledProperty).IsCurrent)
                    {
                        continue;
                    }

                    // SetCurrentValue keeps existing bindings on the child, whereas SetValue would
                    // replace them.
                    child.SetCurrentValue(CacheEnabledProperty, cacheOn);
                }
            }
        }

    }
}
