/*
 * Picks a WPF data template by testing an item, or one of its properties, against a list of filter
 * values. SelectTemplate first gates the item on FilterItemType and on ExpandoObject keys. It then
 * reads the value through PropertyName and walks FilterValues in order. The first Regex match or
 * equal converted value resolves DataTemplate through SiCDataTemplateManager. Otherwise the result
 * is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using FenraNo.Markup;

namespace FenraNo.DataTemplateSelectors {
  /// <summary>
  /// Child elements written in XAML content go into FilterValues.
  /// </summary>
  [ContentProperty("FilterValues")]
  public class SiCDataTemplateFilterSelector : DataTemplateSelector, SiIDataTemplateSelector {
    object _DataTemplate;

    public object DataTemplate {
      get { return _DataTemplate; }
      set { _DataTemplate = value; }
    }

    string _PropertyName;

    public string PropertyName {
      get { return _PropertyName; }
      set { _PropertyName = value; }
    }

    IValueConverter _PropertyValueConverter;

    public IValueConverter PropertyValueConverter {
      get { return _PropertyValueConverter; }
      set { _PropertyValueConverter = value; }
    }

    /// <summary>
    /// Created lazily by the FilterValues getter; if no one ever reads that getter, the field stays
    /// null and SelectTemplate returns null at once.
    /// </summary>
    ArrayList filterValues;

    public IList FilterValues {
      get {
        if (filterValues == null)
          filterValues = new ArrayList();
        return filterValues;
      }
    }

    Type _FilterItemType;

    public Type FilterItemType {
      get { return _FilterItemType; }
      set { _FilterItemType = value; }
    }

    public override DataTemplate SelectTemplate(object item, DependencyObject container) {
      return SelectTemplate(item, container, null);
    }

    /// <summary>
    /// Entries are tried in list order, so an earlier match wins even if a later one would also
    /// fit.
    /// </summary>
    public DataTemplate SelectTemplate(object item, DependencyObject container, SiIResourceSelectorContext resourceSelectorContext) {
      object value = item;
      if (filterValues != null) {
        if (!CheckItemType(item, FilterItemType))
          return null;
        string propertyName = PropertyName;
        if (!CheckExpandoProperty(item, propertyName))
          return null;
        // With no PropertyName the item itself is compared.
        if (!string.IsNullOrEmpty(propertyName)) {
          value = SiCWpfTools.GetValue(item, propertyName);
        }
        // When the value is null there is no target type, so entries are compared unconverted and
        // only a null entry can match.
        Type valueType = value != null ? value.GetType() : null;
        string valueText = null;
        foreach (object filterEntry in filterValues) {
          var filterValue = filterEntry;
          // The item serves as service provider only if it implements IServiceProvider; otherwise
          // ProvideValue gets null.
          if (filterValue is MarkupExtension)
            filterValue = ((MarkupExtension) filterValue).ProvideValue(item as IServiceProvider);
          if (filterValue is Regex) {
            // Text is built once and reused for every Regex entry; a null value is tested as the
            // empty string.
            if (valueText == null) {
              valueText = value != null ? value.ToString() : string.Empty;
            }
            if (((Regex) filterValue).IsMatch(valueText))
              return SiCDataTemplateManager.ResolveDataTemplate(DataTemplate, item, container);
          } else {
            // Each non-Regex entry is converted to the value's runtime type before comparing, e.g.
            // a XAML string "5" against an int property.
            if (valueType != null) {
              if (PropertyValueConverter != null)
                filterValue = PropertyValueConverter.Convert(filterValue, valueType, null, CultureInfo.InvariantCulture);
              else
                filterValue = SiCTargetTypeConverter.Convert(filterValue, valueType, null);
            }
            if (object.Equals(value, filterValue))
              return SiCDataTemplateManager.ResolveDataTemplate(DataTemplate, item, container);
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Only the first path segment must exist as a key: for "Stop.Name" the dictionary needs
    /// "Stop". Non-expando items and empty names always pass.
    /// </summary>
    internal static bool CheckExpandoProperty(object item, string propertyName) {
      //Vererbungspropertys von ExpandoProperty. Z.B.: Alle Linien mit NR=50..59, Properties: Class(Bus, Seilbahn,...) -> PropName: als_Linie.Class
      if (item is ExpandoObject && !string.IsNullOrEmpty(propertyName)) {
        int i = propertyName.IndexOf('.');
        if (i >= 0)
          propertyName = propertyName.Substring(0, i);
        return ((IDictionary<string, object>) item).ContainsKey(propertyName);
      }
      return true;
    }

    /// <summary>
    /// A null filter type accepts everything, including null items.
    /// </summary>
    internal static bool CheckItemType(object item, Type filterItemType) {
      if (filterItemType != null) {
        if (item == null)
          return false;
        if (!filterItemType.IsInstanceOfType(item)) {
          // An ExpandoObject can stand in for a typed item. It passes when its "__SourceDataType"
          // entry holds a Type assignable to the filter type. Other non-matching items return
          // false.
          if (item is ExpandoObject) {
            if (!((IDictionary<string, object>) item).TryGetValue("__SourceDataType", out var val) || !(val is Type) ||
                !filterItemType.IsAssignableFrom((Type) val))
              return false;
          } else
            return false;
        }
      }

      return true;
    }
  }
}
