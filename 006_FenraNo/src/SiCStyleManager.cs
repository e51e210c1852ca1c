using System.Windows;

namespace FenraNo
{
    /// <summary>
    /// Finds styles and other resources by key from a container or a resource selector context.
    /// </summary>
    public static class SiCStyleManager
    {
        /// <summary>
        /// The style with the key, or null.
        /// </summary>
        public static Style TryFindStyle(object key, object item, SiIResourceSelectorContext resourceSelectorContext, DependencyObject container)
        {
            return TryFindResource(key, resourceSelectorContext, container) as Style;
        }

        /// <summary>
        /// The context is asked first, then the container and its parents, then the application.
        /// </summary>
        internal static object TryFindResource(object key, SiIResourceSelectorContext resourceSelectorContext, DependencyObject container)
        {
            if (key == null)
                return null;
            object resource = null;
            if (resourceSelectorContext != null)
                resource = resourceSelectorContext.TryFindResource(key);
            if (resource == null)
            {
                FrameworkElement fe = container as FrameworkElement;
                FrameworkContentElement fce = container as FrameworkContentElement;
                if (fe != null)
                    resource = fe.TryFindResource(key);
                else if (fce != null)
                    resource = fce.TryFindResource(key);
            }
            if (resource == null && Application.Current != null)
                resource = Application.Current.TryFindResource(key);
            return resource;
        }
    }
}
