using System.Windows;
using System.Windows.Controls;

namespace FenraNo.DataTemplateSelectors
{
    /// <summary>
    /// Resolves data templates given as a template, a selector or a resource key.
    /// </summary>
    public static class SiCDataTemplateManager
    {
        /// <summary>
        /// A DataTemplate is returned as it is, a DataTemplateSelector is asked for the item, and
        /// anything else is taken as a resource key.
        /// </summary>
        public static DataTemplate ResolveDataTemplate(object dataTemplate, object item, DependencyObject container)
        {
            if (dataTemplate == null)
                return null;
            DataTemplate template = dataTemplate as DataTemplate;
            if (template != null)
                return template;
            DataTemplateSelector selector = dataTemplate as DataTemplateSelector;
            if (selector != null)
                return selector.SelectTemplate(item, container);
            return TryFindDataTemplate(dataTemplate, item, null, container);
        }

        /// <summary>
        /// Looks the key up in the context (when given), then from the container upwards, then in
        /// the application resources. A selector found there is asked for the item. Null when
        /// nothing is found.
        /// </summary>
        public static DataTemplate TryFindDataTemplate(object key, object item, SiIResourceSelectorContext resourceSelectorContext, DependencyObject container)
        {
            object resource = SiCStyleManager.TryFindResource(key, resourceSelectorContext, container);
            if (resource is DataTemplateSelector)
                return ((DataTemplateSelector)resource).SelectTemplate(item, container);
            return resource as DataTemplate;
        }
    }
}
