/*
 * Static, stateless helpers that copy settings from a column-like source object onto a generated
 * element. One method copies a dependency property or clears it, depending on whether the source
 * still holds its default. Others attach or clear a binding, or pick between an editing style and
 * a normal style. The last two inspect a binding, either for one-way mode or for the property path
 * it reads. The methods are independent and can be called in any order.
 */
using System.Windows;
using System.Windows.Data;

namespace FenraNo.CustomControls
{
    internal static class SiCDataGridHelper
    {
        #region static methods
        public static bool IsDefaultValue(DependencyObject d, DependencyProperty dp)
        {
            // True only when nothing has supplied the property (no local value, style, trigger or
            // inheritance), so its value comes from the registered metadata default.
            return DependencyPropertyHelper.GetValueSource(d, dp).BaseValueSource == BaseValueSource.Default;
        }

        /// <summary>
        /// Does not set local values if not needed, 
        /// i.e. does not copy if the value is default. 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <param name="targetProperty"></param>
        /// <param name="sourceProperty"></param>
        public static void SyncColumnProperty(DependencyObject source, DependencyObject target, DependencyProperty targetProperty, DependencyProperty sourceProperty)
        {
            // Clearing instead of copying a default lets the target fall back to its own default
            // or style value rather than being pinned by a local value. Note the argument order:
            // the target property comes before the source property.
            if (IsDefaultValue(source, sourceProperty))
            {
                target.ClearValue(targetProperty);
            }
            else
            {
                target.SetValue(targetProperty, source.GetValue(sourceProperty));
            }
        }

        public static void ApplyBinding(DependencyObject target, DependencyProperty property, BindingBase binding)
        {
            // Passing null removes any existing binding on the property, which resets it.
            if (binding != null)
            {
                BindingOperations.SetBinding(target, property, binding);
            }
            else
            {
                BindingOperations.ClearBinding(target, property);
            }
        }

        public static void ApplyStyle(bool isEditing, bool defaultToElementStyle, FrameworkElement element, Style editingElementStyle, Style elementStyle)
        {
            Style style = isEditing ? editingElementStyle : elementStyle;
            // The fallback applies only while editing: if there is no editing style and
            // defaultToElementStyle is set, the normal style is used instead.
            if (isEditing && defaultToElementStyle && style == null)
            {
                style = elementStyle;
            }

            // When no style results, element.Style is left as it was rather than cleared.
            if (style != null)
            {
                element.Style = style;
            }
        }

        public static bool IsOneWay(BindingBase bindingBase)
        {
            if (bindingBase == null)
            {
                return false;
            }

            Binding binding = bindingBase as Binding;
            if (binding != null)
            {
                // Only an explicit OneWay counts. A binding left at BindingMode.Default returns
                // false.
                return binding.Mode == BindingMode.OneWay;
            }

            MultiBinding multiBinding = bindingBase as MultiBinding;
            if (multiBinding != null)
            {
                return multiBinding.Mode == BindingMode.OneWay;
            }

            PriorityBinding priorityBinding = bindingBase as PriorityBinding;
            if (priorityBinding != null)
            {
                var bindings = priorityBinding.Bindings;
                int count = bindings.Count;
                // Each child is checked recursively, so a single one-way child makes the whole
                // priority binding count as one-way.
                for (int i = 0; i < count; i++)
                {
                    if (IsOneWay(bindings[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Extracts the PropertyName defined for the pathdescription of the baseBindingclass.
        /// If this property value can't be determined, an empty string will be returned.
        /// </summary>
        /// <param name="currentBindingBase">This is the bindingbase, an implementation where the 
        /// deriving class holds the source value(s) directly as member(s) e.g. Binding/ MultiBinding</param>
        /// <returns></returns>
        public static string ExtractPropertyNameFromBinding(BindingBase currentBindingBase)
        {
            string propName = string.Empty;
            Binding binding = currentBindingBase as Binding;
            MultiBinding multiBinding = currentBindingBase as MultiBinding;
            if (binding != null && binding.Path != null)
            {
                propName = binding.Path.Path;
            }
            else if (multiBinding != null && multiBinding.Bindings != null && multiBinding.Bindings.Count > 0)
            {
                // Only the first child is read. If that child is not a Binding or has no path, the
                // result stays empty even when later children have paths. For example, a
                // MultiBinding of Path=Name and Path=Age yields "Name".
                binding = multiBinding.Bindings[0] as Binding;
                if (binding != null && binding.Path != null)
                {
                    propName = binding.Path.Path;
                }
            }
            return propName;
        }
        #endregion static methods
    }
}
