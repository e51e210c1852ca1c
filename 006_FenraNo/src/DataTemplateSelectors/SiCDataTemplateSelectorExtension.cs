/*
 * Markup extension that returns a data template selector, wrapping it when it implements
 * SiIDataTemplateSelector and a resource selector context can be built from the XAML service
 * provider. The wrapper passes that context into every SelectTemplate call, while any other
 * selector is returned exactly as set.
 */
namespace FenraNo.DataTemplateSelectors
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Markup;

  using FenraNo.Markup;

  public class SiCDataTemplateSelectorExtension : MarkupExtension
  {
    private DataTemplateSelector _dataTemplateSelector;

    [ConstructorArgument("dataTemplateSelector")]
    public DataTemplateSelector DataTemplateSelector
    {
      get { return _dataTemplateSelector; }
      set { _dataTemplateSelector = value; }
    }

    public SiCDataTemplateSelectorExtension()
    {
    }

    public SiCDataTemplateSelectorExtension(DataTemplateSelector dataTemplateSelector)
    {
      DataTemplateSelector = dataTemplateSelector;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {

      // Only selectors implementing the context-aware interface are wrapped; plain selectors and a
      // null property fall through to the unchanged return below.
      if (DataTemplateSelector is SiIDataTemplateSelector)
      {
        // When the context cannot be created the call returns false, and the unwrapped selector is
        // returned instead.
        if (SiCResourceSelectorContext.CreateResourceSelectorContext(serviceProvider, out var context, GetType()))
          return new SiCDataTemplateSelectorWithContext((SiIDataTemplateSelector)DataTemplateSelector, context);
      }

      return DataTemplateSelector;
    }
  }


  /// <summary>
  /// Holds the selector and the resource context it was declared with, and selects through both.
  /// </summary>
  public class SiCDataTemplateSelectorWithContext : DataTemplateSelector
  {
    private readonly SiIDataTemplateSelector _dataTemplateSelector;
    private readonly SiIResourceSelectorContext _resourceSelectorContext;

    public SiCDataTemplateSelectorWithContext(SiIDataTemplateSelector dataTemplateSelector, SiIResourceSelectorContext resourceSelectorContext)
    {
      _dataTemplateSelector = dataTemplateSelector;
      _resourceSelectorContext = resourceSelectorContext;
    }

    /// <summary>
    /// Forwards to the three-argument overload, passing the context that was fixed when this
    /// wrapper was constructed.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      return _dataTemplateSelector.SelectTemplate(item, container, _resourceSelectorContext);
    }
  }
}
