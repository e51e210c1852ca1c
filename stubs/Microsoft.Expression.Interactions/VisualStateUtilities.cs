// Stands in for VisualStateUtilities of Microsoft.Expression.Interactions.dll (Blend SDK), which no
// package serves here. Only the members FenraNo calls, done with the framework's
// VisualStateManager.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Expression.Interactivity
{
    /// <summary>
    /// Finds the control whose visual states an element belongs to, and switches states.
    /// </summary>
    public static class VisualStateUtilities
    {
        /// <summary>
        /// Moves element to the state: a control through its template, any other element through
        /// the state groups defined on it. False for an empty name or an unknown state.
        /// </summary>
        public static bool GoToState(FrameworkElement element, string stateName, bool useTransitions)
        {
            if (element == null || string.IsNullOrEmpty(stateName))
                return false;

            Control control = element as Control;
            if (control != null)
            {
                control.ApplyTemplate();
                return VisualStateManager.GoToState(control, stateName, useTransitions);
            }
            return VisualStateManager.GoToElementState(element, stateName, useTransitions);
        }

        /// <summary>
        /// Walks up from contextElement to the first element with visual state groups. When the
        /// groups sit on a template root, the templated control is returned; when they sit on the
        /// content of a UserControl, the UserControl. The walk stops at a UserControl and at the
        /// top of a template that belongs to neither a control nor a content presenter. False
        /// when no element with state groups is found; resolvedControl is then the last element
        /// looked at.
        /// </summary>
        public static bool TryFindNearestStatefulControl(FrameworkElement contextElement, out FrameworkElement resolvedControl)
        {
            FrameworkElement current = contextElement;
            if (current == null)
            {
                resolvedControl = null;
                return false;
            }

            FrameworkElement parent = GetParent(current);
            while (!HasVisualStateGroups(current) && ShouldContinueTreeWalk(parent))
            {
                current = parent;
                parent = GetParent(current);
            }

            bool found = HasVisualStateGroups(current);
            if (found)
            {
                FrameworkElement templatedParent = current.TemplatedParent as FrameworkElement;
                if (templatedParent is Control)
                    current = templatedParent;
                else if (parent is UserControl)
                    current = parent;
            }

            resolvedControl = current;
            return found;
        }

        private static bool HasVisualStateGroups(FrameworkElement element)
        {
            return element != null && VisualStateManager.GetVisualStateGroups(element).Count != 0;
        }

        private static FrameworkElement GetParent(FrameworkElement element)
        {
            FrameworkElement parent = element.Parent as FrameworkElement;
            if (parent == null)
                parent = VisualTreeHelper.GetParent(element) as FrameworkElement;
            return parent;
        }

        private static bool ShouldContinueTreeWalk(FrameworkElement element)
        {
            if (element == null || element is UserControl)
                return false;
            if (element.Parent == null)
            {
                DependencyObject templatedParent = element.TemplatedParent;
                if (templatedParent == null || (!(templatedParent is Control) && !(templatedParent is ContentPresenter)))
                    return false;
            }
            return true;
        }
    }
}
