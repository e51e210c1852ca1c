using System.Windows;

namespace FenraNo.DataTemplateSelectors
{
    /// <summary>
    /// Template selector that can use the resource lookup of the XAML location it was declared at.
    /// </summary>
    public interface SiIDataTemplateSelector
    {
        /// <summary>Selects a template; the context may be null.</summary>
        DataTemplate SelectTemplate(object item, DependencyObject container, SiIResourceSelectorContext resourceSelectorContext);
    }
}
