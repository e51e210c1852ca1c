using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenraNo
{
    /// <summary>
    /// Small WPF helpers: name and property lookup, property paths on data items, element bounds.
    /// </summary>
    public static class SiCWpfTools
    {
        /// <summary>
        /// Looks the name up in the name scope of target, walking up through the parents until a
        /// scope knows it. Null when no scope does.
        /// </summary>
        public static object FindName(string name, DependencyObject target)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            for (DependencyObject current = target; current != null; )
            {
                object found = null;
                FrameworkElement fe = current as FrameworkElement;
                FrameworkContentElement fce = current as FrameworkContentElement;
                if (fe != null)
                    found = fe.FindName(name);
                else if (fce != null)
                    found = fce.FindName(name);
                if (found != null)
                    return found;

                DependencyObject parent = LogicalTreeHelper.GetParent(current);
                if (parent == null && (current is Visual || current is System.Windows.Media.Media3D.Visual3D))
                    parent = VisualTreeHelper.GetParent(current);
                if (parent == null && fe != null)
                    parent = fe.TemplatedParent;
                current = parent;
            }
            return null;
        }

        /// <summary>
        /// Value of a dotted property path on item. Each step reads a dictionary entry (for example
        /// an ExpandoObject), a dependency property, or a CLR property. Null when a step is missing.
        /// </summary>
        public static object GetValue(object item, string propertyPath)
        {
            if (string.IsNullOrEmpty(propertyPath))
                return item;
            object current = item;
            foreach (string part in propertyPath.Split('.'))
            {
                if (current == null)
                    return null;

                IDictionary<string, object> dict = current as IDictionary<string, object>;
                if (dict != null)
                {
                    object v;
                    current = dict.TryGetValue(part, out v) ? v : null;
                    continue;
                }

                DependencyObject d = current as DependencyObject;
                if (d != null)
                {
                    DependencyProperty dp = GetProperty(d, part);
                    if (dp != null)
                    {
                        current = d.GetValue(dp);
                        continue;
                    }
                }

                PropertyDescriptor pd = TypeDescriptor.GetProperties(current)[part];
                current = pd != null ? pd.GetValue(current) : null;
            }
            return current;
        }

        /// <summary>
        /// Bounds of the visual in its own coordinates: the render size of an element, else the
        /// bounds of everything it draws.
        /// </summary>
        public static Rect GetContentBounds(Visual visual)
        {
            UIElement uie = visual as UIElement;
            if (uie != null)
                return new Rect(uie.RenderSize);
            return visual != null ? VisualTreeHelper.GetDescendantBounds(visual) : Rect.Empty;
        }

        /// <summary>
        /// The dependency property called name that obj's type owns or inherits, attached ones
        /// included when they are registered on the type; null when there is none.
        /// </summary>
        public static DependencyProperty GetProperty(DependencyObject obj, string name)
        {
            if (obj == null || string.IsNullOrEmpty(name))
                return null;
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromName(name, obj.GetType(), obj.GetType());
            if (descriptor != null)
                return descriptor.DependencyProperty;

            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field != null && typeof(DependencyProperty).IsAssignableFrom(field.FieldType))
                    return (DependencyProperty)field.GetValue(null);
            }
            return null;
        }

        /// <summary>
        /// The Name of an element; with withType the type name is put in front, and an element
        /// without a name is shown by its type alone.
        /// </summary>
        public static string GetName(object obj, bool withType)
        {
            if (obj == null)
                return null;
            string name = null;
            if (obj is FrameworkElement)
                name = ((FrameworkElement)obj).Name;
            else if (obj is FrameworkContentElement)
                name = ((FrameworkContentElement)obj).Name;
            if (!withType)
                return name;
            return string.IsNullOrEmpty(name) ? obj.GetType().Name : obj.GetType().Name + " '" + name + "'";
        }

        /// <summary>
        /// The children whose Visibility is not Collapsed, in their order.
        /// </summary>
        public static IList<DependencyObject> ListNotCollapsed(UIElementCollection children)
        {
            List<DependencyObject> list = new List<DependencyObject>();
            foreach (UIElement child in children)
            {
                if (child != null && child.Visibility != Visibility.Collapsed)
                    list.Add(child);
            }
            return list;
        }
    }
}
