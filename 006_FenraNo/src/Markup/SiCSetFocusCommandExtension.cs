/*
 * Supplies a command for a button property that moves focus to a named element. The private
 * expression follows the element through SiCElementBinding and keeps it as Target when it is an
 * IInputElement. It watches Focusable and IsEnabled changes on a UIElement target and asks WPF to
 * requery CanExecute when they change. Execute focuses the target only when it is both focusable
 * and enabled.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    /// MarkupExtension die ein Command liefert. Bei der Ausführung des Command wird auf ein durch elementName bestimmtes Element der Focus gesetzt.
    /// </summary>
    public class SiCSetFocusCommandExtension : SiCAdapterExtension<ButtonBase, ICommand>
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der SiCSetFocusCommandExtension Klasse.
        /// </summary>
        public SiCSetFocusCommandExtension()
        {
            
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der SiCSetFocusCommandExtension Klasse.
        /// </summary>
        /// <param name="elementName">Name des zu fokussierenden Object</param>
        public SiCSetFocusCommandExtension(string elementName)
        {
            // The element name is resolved later, when BindProperty creates the expression.
            ElementName = elementName;
        }

        /// <summary>
        /// Der Name des Objekts das die Focus-Command erhalten, und diese ausführt, soll.
        /// </summary>
        [ConstructorArgument("elementName")]
        public string ElementName
        {
            get;
            set;
        }

        protected override object BindProperty(ButtonBase targetObject, DependencyProperty targetProperty, IServiceProvider serviceProvider)
        {
            // Each binding gets its own expression, and that expression acts as the command.
            return new SetFocusCommandExpression(targetObject, targetProperty, ElementName);
        }

        private class SetFocusCommandExpression : SiCCommandExpression<ButtonBase>
        {

            internal SetFocusCommandExpression(ButtonBase targetObject, DependencyProperty targetProperty, string elementName)
                : base(targetObject, targetProperty)
            {
                elementBinding = new SiCElementBinding<DependencyObject>(targetObject, elementName,
                    EElementBindingSource.Default, elementBinding_ElementChanged);
            }

            private void elementBinding_ElementChanged(object sender, SiCObjectChangedEventArgs<DependencyObject> args)
            {
                // The as cast yields null for elements that cannot take input, which leaves the
                // command disabled.
                IInputElement e = args.NewElement as IInputElement;
                Target = e;
            }

            private SiCElementBinding<DependencyObject> elementBinding;


            IInputElement Target
            {
                get 
                {
                    return target; 
                }
                set 
                {
                    if (target == value)
                        return;

                    // Both events share one handler. They are detached from the old target before
                    // the switch, so a replaced element no longer triggers requeries.
                    UIElement t = target as UIElement;
                    if (t != null)
                    {
                        t.FocusableChanged -= new DependencyPropertyChangedEventHandler(target_FocusableChanged);
                        t.IsEnabledChanged -= new DependencyPropertyChangedEventHandler(target_FocusableChanged);
                    }
                    target = value;
                    t = target as UIElement;
                    if (t != null)
                    {
                        t.FocusableChanged += new DependencyPropertyChangedEventHandler(target_FocusableChanged);
                        t.IsEnabledChanged += new DependencyPropertyChangedEventHandler(target_FocusableChanged);
                    }
                }
            }


            private void target_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                // A change in focusability or enabled state can change CanExecute, so WPF is asked
                // to query it again.
                CommandManager.InvalidateRequerySuggested();
            }




            private IInputElement target;

            protected override bool CanExecute(object parameter)
            {
                // The command is available only while a target exists that is both focusable and
                // enabled.
                if (Target != null)
                    return Target.Focusable && Target.IsEnabled;
                else
                    return false;
            }

            protected override void Execute(object parameter)
            {
                // The condition is checked again because Execute can be called directly without a
                // prior CanExecute.
                if (CanExecute(parameter))
                    Target.Focus();
            }
        }
    }
}
