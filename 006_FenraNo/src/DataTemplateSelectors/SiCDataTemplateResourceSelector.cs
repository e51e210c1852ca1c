using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenraNo.Diagnostics;
using FenraNo.Markup;


namespace FenraNo.DataTemplateSelectors
{
  //! A data template selector that searches data templates by using a given key.
  /*! The selector uses a property of the current item to fill in the key argument which is passed to TryFindDataTemplate. There also is optinal a second property to fill in a second key argument. 
   * Example: Key = "{0}{1}" --> The prefix for the Key is given by PropertyName and the posfix by PropertyName1. 
   * If TypeInTargetAssembly is set a ComponentResourceKey object is used instead of a simple string for the key. DefaultValue is used in case the PropertyName could not be found at the item to select a data template for.
   */
  public class SiCDataTemplateResourceSelector : DataTemplateSelector, SiIDataTemplateSelector
  {
    public string StringFormat { get; set; }
    public Type TypeInTargetAssembly { get; set; }
    public string PropertyName { get; set; }
    public string PropertyName1 { get; set; }
    public IValueConverter PropertyValueConverter { get; set; }
    public IValueConverter Property1ValueConverter { get; set; }
    public Object DefaultValue { get; set; }
    public Type FilterItemType { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      return SelectTemplate(item, container, null);
    }

    /*! Uses the PropertyName and PropertyName1 property of item to search an DataTemplate, i.e. "Key = "{PropertyName}{PropertyName1}". If this is not possible DefaultValue is used.
     * \param item See DataTemplateSelector for details.
     * \param container See DataTemplateSelector for details.
     * \param resourceSelectorContext The resource selector context contains information about the resources.
     * \Return The selected data template based on PropertyName and PropertyName1.
     */
    public DataTemplate SelectTemplate(object item, DependencyObject container, SiIResourceSelectorContext resourceSelectorContext)
    {
      // Items rejected by FilterItemType get no template at all, and DefaultValue is not used for
      // them.
      if (!SiCDataTemplateFilterSelector.CheckItemType(item, FilterItemType))
        return null;
      string stringFormat = StringFormat;
      if (String.IsNullOrEmpty(stringFormat))
      {
        // A null or empty StringFormat falls back to plain concatenation of both values.
        stringFormat = "{0}{1}";
      }

      // Both values go through String.Format, so a null argument becomes an empty string. With the
      // default format, "Row" and null give the key "Row".
      object key = String.Format(stringFormat, GetValue(item, PropertyName, PropertyValueConverter), GetValue(item, PropertyName1, Property1ValueConverter));
      if (TypeInTargetAssembly != null)
      {
        // The formatted string becomes the resource id. The lookup then matches a
        // ComponentResourceKey with this type and id, never the bare string.
        key = new ComponentResourceKey(TypeInTargetAssembly, key);
      }
      DataTemplate dataTemplate = SiCDataTemplateManager.TryFindDataTemplate(key, item, resourceSelectorContext, container);
      // The message is written only when development logging is on. A missing template still
      // returns null either way.
      if (SiCLogger.IsDevelopmentLoggingEnabled && dataTemplate == null)
      {
        SiCDebugHelper.Debug("SiCDataTemplateResourceSelector", "Cannot find Resource '{0}'", key);
      }
      return dataTemplate;
    }

    private object GetValue(object item, string propertyName, IValueConverter converter)
    {
      if (!SiCDataTemplateFilterSelector.CheckExpandoProperty(item, propertyName))
        return DefaultValue;

      // DefaultValue is used both when the property is missing and when its value is null. Any
      // converter then sees DefaultValue rather than null.
      object value = SiCWpfTools.GetValue(item, propertyName) ?? DefaultValue;

      if (converter != null)
        return converter.Convert(value, typeof(string), item, CultureInfo.InvariantCulture);
      else
        return value;
    }
  }
}
