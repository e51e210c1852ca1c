/*
 * Supplies a command that clears a TextBox found by name and, by default, focuses it afterwards.
 * BindProperty creates a private command expression that follows the named element through
 * SiCElementBinding. Each time that element changes, the expression moves its TextChanged
 * subscription to the new TextBox. Each text change updates a has-text flag, which asks WPF to
 * requery CanExecute when the flag flips. Execute clears the box only while the flag reports text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    public class SiCClearTextBoxCommandExtension :  SiCAdapterExtension<DependencyObject, ICommand>
    {
        public SiCClearTextBoxCommandExtension()
        {
            // Both constructors set SetFocus to true so that it matches the DefaultValue
            // attribute.
            SetFocus = true;
        }

        public SiCClearTextBoxCommandExtension(string elementName)
        {
            SetFocus = true;
            ElementName = elementName;
        }

        [Description("Die zu löschende TextBox")]
        [ConstructorArgument("elementName")]
        public string ElementName
        {
            get;
            set;
        }

        [Description("Bestimmt ob Focus nach dem Löschen der TextBox auf TextBox gesetzt wird.")]
        [DefaultValue(true)]
        public bool SetFocus
        {
            get;
            set;
        }

        protected override object BindProperty(DependencyObject targetObject, DependencyProperty targetProperty, IServiceProvider serviceProvider)
        {
            return new SiCClearTextBoxCommandExpression(targetObject, targetProperty, ElementName, SetFocus);
        }

        private class SiCClearTextBoxCommandExpression : SiCCommandExpression<DependencyObject>
        {
            
            internal SiCClearTextBoxCommandExpression(DependencyObject targetObject, DependencyProperty targetProperty, string elementName, bool setFocus)
                : base(targetObject, targetProperty)
            {
                // The binding is kept in a field so it stays referenced for as long as the
                // expression, and it reports element changes through the callback.
                elementBinding = new SiCElementBinding<TextBox>(targetObject, elementName,
                    EElementBindingSource.Default, elementBinding_ElementChanged);
                this.setFocus = setFocus;
            }

            private void elementBinding_ElementChanged(object sender, SiCObjectChangedEventArgs<TextBox> args)
            {
                Target = args.NewElement;
            }

            private SiCElementBinding<TextBox> elementBinding;
            private bool setFocus;

            TextBox Target
            {
                get
                {
                    return target;
                }
                set
                {
                    // Reassigning the same box is ignored, which avoids a second TextChanged
                    // subscription.
                    if (target == value)
                        return;

                    if (target != null)
                    {
                        target.TextChanged -= new TextChangedEventHandler(target_TextChanged);
                    }
                    target = value;
                    if (target != null)
                    {
                        target.TextChanged += new TextChangedEventHandler(target_TextChanged);
                    }
                }
            }

            private TextBox target;


            bool HasText
            {
                get
                {
                    // Without a target the command reports no text, whatever the stored flag says.
                    return target != null ? hasText : false;
                }
                set
                {
                    // A requery is triggered only when the flag actually flips. CanExecuteChanged
                    // is tied to CommandManager.RequerySuggested.
                    if (value != hasText)
                    {
                        hasText = value;
                        CommandManager.InvalidateRequerySuggested();
                    }
                }
            }

            private bool hasText;

            private void target_TextChanged(object sender, TextChangedEventArgs e)
            {
                // The flag is updated only from TextChanged events.
                HasText = !String.IsNullOrEmpty(target != null ? target.Text : null);
            }

            protected override bool CanExecute(object parameter)
            {
                return HasText;
            }

            protected override void Execute(object parameter)
            {
                if (CanExecute(parameter))
                {
                    // Setting Text raises TextChanged, which sets HasText back to false and
                    // disables the command.
                    target.Text = String.Empty;
                    if (setFocus)
                        target.Focus();
                }
            }
        }

    }
}
