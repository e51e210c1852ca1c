using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace FenraNo
{
    /// <summary>
    /// Walks the visual tree. Where an object has no visual parent (a content element, an element
    /// in a popup), the logical parent is taken instead.
    /// </summary>
    public static class SiCVisualTreeTools
    {
        /// <summary>
        /// Visual parent, else logical parent, else null.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject obj)
        {
            DependencyObject parent = null;
            if (obj is Visual || obj is Visual3D)
                parent = VisualTreeHelper.GetParent(obj);
            if (parent == null)
                parent = LogicalTreeHelper.GetParent(obj);
            return parent;
        }

        /// <summary>
        /// True when child lies below parent. An object is not its own child.
        /// </summary>
        public static bool IsChildOf(DependencyObject parent, DependencyObject child)
        {
            if (parent == null || child == null)
                return false;
            for (DependencyObject current = GetParent(child); current != null; current = GetParent(current))
            {
                if (current == parent)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Direct visual children; for an object that is not a visual, its logical children.
        /// </summary>
        public static IEnumerable<DependencyObject> GetChildren(DependencyObject parent)
        {
            if (parent == null)
                yield break;
            if (parent is Visual || parent is Visual3D)
            {
                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                    yield return VisualTreeHelper.GetChild(parent, i);
            }
            else
            {
                foreach (object child in LogicalTreeHelper.GetChildren(parent))
                {
                    DependencyObject d = child as DependencyObject;
                    if (d != null)
                        yield return d;
                }
            }
        }

        /// <summary>
        /// All descendants, depth first, each parent before its children.
        /// </summary>
        public static IEnumerable<DependencyObject> GetChildrenRecursive(DependencyObject parent)
        {
            foreach (DependencyObject child in GetChildren(parent))
            {
                yield return child;
                foreach (DependencyObject grandChild in GetChildrenRecursive(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// The topmost ancestor; an object without a parent is its own root.
        /// </summary>
        public static DependencyObject GetRootVisual(DependencyObject obj)
        {
            if (obj == null)
                return null;
            DependencyObject root = obj;
            for (DependencyObject current = GetParent(obj); current != null; current = GetParent(current))
                root = current;
            return root;
        }

        /// <summary>
        /// First descendant whose Name is name, or null.
        /// </summary>
        public static DependencyObject FindChild(DependencyObject root, string name)
        {
            foreach (DependencyObject child in GetChildrenRecursive(root))
            {
                FrameworkElement fe = child as FrameworkElement;
                if (fe != null && fe.Name == name)
                    return fe;
                FrameworkContentElement fce = child as FrameworkContentElement;
                if (fce != null && fce.Name == name)
                    return fce;
            }
            return null;
        }

        /// <summary>
        /// All descendants of type T.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            foreach (DependencyObject child in GetChildrenRecursive(parent))
            {
                T t = child as T;
                if (t != null)
                    yield return t;
            }
        }

        /// <summary>
        /// All descendants that are instances of type.
        /// </summary>
        public static IEnumerable<DependencyObject> FindChildren(DependencyObject parent, Type type)
        {
            foreach (DependencyObject child in GetChildrenRecursive(parent))
            {
                if (type == null || type.IsInstanceOfType(child))
                    yield return child;
            }
        }

        /// <summary>
        /// Nearest ancestor of type T; with includeSelf the object itself is tested first.
        /// </summary>
        public static T FindParent<T>(DependencyObject obj, bool includeSelf) where T : DependencyObject
        {
            if (obj == null)
                return null;
            DependencyObject current = includeSelf ? obj : GetParent(obj);
            while (current != null)
            {
                T t = current as T;
                if (t != null)
                    return t;
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// The visual that stands for obj: a visual itself, the target object of a markup
        /// extension's IProvideValueTarget, or the nearest visual above a content element.
        /// </summary>
        public static DependencyObject GetVisualOf(object obj)
        {
            IProvideValueTarget provideValueTarget = obj as IProvideValueTarget;
            if (provideValueTarget != null)
                obj = provideValueTarget.TargetObject;

            DependencyObject d = obj as DependencyObject;
            while (d != null && !(d is Visual) && !(d is Visual3D))
                d = GetParent(d);
            return d;
        }
    }
}
