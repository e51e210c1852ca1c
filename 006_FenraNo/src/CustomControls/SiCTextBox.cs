using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Ableitung von TextBox mit zusätzlichen Features.
    /// </summary>
    public class SiCTextBox : TextBox, ICommandSource
    {
        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.StylePattern-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.StylePattern-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty StylePatternProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.IsTextCoerced-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.IsTextCoerced-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty IsTextCoercedProperty;


        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.SetFocusSwitch-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.SetFocusSwitch-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty SetFocusSwitchProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.Watemark-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.Watemark-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty WatermarkProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.ShowWatermark-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.ShowWatermark-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty ShowWatermarkProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.Command-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.Command-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CommandProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.CommandParameter-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.CommandParameter-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CommandParameterProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBox.CommandTarget-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBox.CommandTarget-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CommandTargetProperty;



        /// <summary>
        /// Gibt zurück oder setzt das visuelle Pattern welches diese TextBox annehmen soll.
        /// </summary>
        [Category("Evvovik"), Browsable(true), Description("Gibt zurück oder setzt das visuelle Pattern welches dieser ToggleButton annehmen soll.")]
        public SiEStylePatternTextBox StylePattern
        {
            get { return (SiEStylePatternTextBox)GetValue(StylePatternProperty); }
            set { SetValue(StylePatternProperty, value); }
        }


        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der festlegt ob der Text Coerced wird oder nicht.
        /// </summary>
        [Description("Gibt zurück oder setzt einen Wert, der festlegt ob der Text Coerced wird oder nicht.")]
        [Category("Evvovik"), Browsable(true)]
        public bool IsTextCoerced
        {
            get { return (bool)GetValue(IsTextCoercedProperty); }
            set { SetValue(IsTextCoercedProperty, value); }
        }




        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der wie ein Tastschalter zu bedienen ist. Ein Setzen der Property auf True bewirkt die Ausführung der Funktion Focus.
        /// </summary>
        [Browsable(true), Description("Gibt zurück oder setzt einen Wert, der wie ein Tastschalter zu bedienen ist. Ein Setzen der Property auf True bewirkt die Ausführung der Funktion Focus."), Category("Evvovik")]
        public bool SetFocusSwitch
        {
            get { return (bool)GetValue(SetFocusSwitchProperty); }
            set { SetValue(SetFocusSwitchProperty, value); }
        }

        // Wird Aufgerufen wenn sich der Wert von SetFocus = true ändert.
        private static void SetFocusSwitchPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // and retrieve the rised element from the sender-object
            SiCTextBox element = sender as SiCTextBox;

            // zunächst wird geprüft ob das sender-Object auch wirklich von SiCTextBox abgeleitet ist
            if (element != null && args.NewValue != null)
            {
                bool value = (bool)args.NewValue;
                if (value)
                {
                    if (element.IsEnabled && element.Focusable)
                    {
                        // The whole text is selected before focusing, so typing replaces the
                        // current content.
                        element.SelectAll();
                        element.Focus();
                    }

                    // Resets the switch to false right after it has acted, so it behaves like a
                    // push button. Because it binds two-way by default, the bound source gets
                    // false back as well and can set true again. The reset also happens when
                    // focusing was skipped because the box is disabled or not focusable.
                    element.Dispatcher.BeginInvoke(new Action(() => element.SetCurrentValue(SetFocusSwitchProperty, false)), DispatcherPriority.Send);
                }
            }
        }




        /// <summary>
        /// Gibt zurück oder setzt das Wasserzeichen, dass angezeigt werden soll. Das Wasserzeichen wird nur angezeigt, wenn AcceptsReturn auf false sowie ShowWatermark auf True ist.
        /// </summary>
        [Browsable(true), Description("Gibt zurück oder setzt das Wasserzeichen, dass angezeigt werden soll. Das Wasserzeichen wird nur angezeigt, wenn AcceptsReturn auf false sowie ShowWatermark auf True ist."), Category("Evvovik")]
        public string Watermark
        {
            set
            { SetValue(WatermarkProperty, value); }
            get { return (string)GetValue(WatermarkProperty); }
        }


        /// <summary>
        /// Gibt zurück oder setzt einen Wert der angibt, ob ein Wasserzeichen angezeigt werden soll oder nicht.
        /// </summary>
        [Browsable(true), Description("Gibt zurück oder setzt einen Wert der angibt, ob ein Wasserzeichen angezeigt werden soll oder nicht."), Category("Evvovik")]
        public bool ShowWatermark
        {
            get { return (bool)GetValue(ShowWatermarkProperty); }
            set { SetValue(ShowWatermarkProperty, value); }
        }


        /// <summary>
        /// Gibt zurück oder setzt ein Command welches ausgeführt wird, wenn die Eingabe in der SiCTextBox durch Enter oder Return bestätigt wird.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt ein Command welches ausgeführt wird, wenn die Eingabe in der SiCTextBox durch Enter oder Return bestätigt wird.")]
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt den Parameter der bei der Property Command mit übergeben werden soll.
        /// </summary>
        [Browsable(true), Description("Gibt zurück oder setzt den Parameter der bei der Property Command mit übergeben werden soll."), Category("Evvovik")]
        public Object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }


        /// <summary>
        /// Gibt zurück oder setzt das Target auf dem das ICommand in der Property Command ausgeführt werden soll.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt das Target auf dem das ICommand in der Property Command ausgeführt werden soll.")]
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        static SiCTextBox()
        {
            //Stil-Dependency-Property-Stuff
            StylePatternProperty = DependencyProperty.Register("StylePattern", typeof(SiEStylePatternTextBox), typeof(SiCTextBox), new FrameworkPropertyMetadata(SiEStylePatternTextBox.Default));
            IsTextCoercedProperty = DependencyProperty.Register("IsTextCoerced", typeof(bool), typeof(SiCTextBox), new FrameworkPropertyMetadata(false));
            // BindsTwoWayByDefault is what carries the reset back to the view model.
            SetFocusSwitchProperty = DependencyProperty.Register("SetFocusSwitch", typeof(bool), typeof(SiCTextBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(SetFocusSwitchPropertyChanged)));
            // Watermark defaults to an empty string rather than null.
            WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(SiCTextBox), new FrameworkPropertyMetadata(string.Empty));
            ShowWatermarkProperty = DependencyProperty.Register("ShowWatermark", typeof(bool), typeof(SiCTextBox), new FrameworkPropertyMetadata(false));
            CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(SiCTextBox));
            CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(SiCTextBox));
            CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(SiCTextBox));

            //	SiCTextBox -Style for using..
            // Das um des Kontrollelement herum gesetzte Style wird auf SiCTextBox gesetzt, da das Default Styling das Control auch in anderen Applikationen sichtbar machen soll...
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCTextBox), new FrameworkPropertyMetadata(typeof(SiCTextBox)));


            // Registrierung eines Commands
            ClearText = new RoutedCommand("ClearText", typeof(SiCTextBox));
            // Class-level binding: the command is handled by every SiCTextBox without a
            // per-instance CommandBinding, as long as it is raised on the box itself or routed to
            // it.
            CommandManager.RegisterClassCommandBinding(typeof(SiCTextBox), new CommandBinding(SiCTextBox.ClearText, OnClearTextCommand, OnCanClearTextCommand));
        }
        /// <summary>
        /// Registrierung von "ClearText"-Command
        /// </summary>
        public static RoutedCommand ClearText { get; private set; }

        private void RaiseCommand()
        {
            if (Command != null)
            {
                // Leading and trailing blanks are cut from Text before the command runs. When
                // IsTextCoerced is set, this change is written to the source at once through
                // OnTextChanged.
                SetCurrentValue(SiCTextBox.TextProperty, Text.Trim());

                RoutedCommand command = Command as RoutedCommand;

                // A RoutedCommand is checked and run against CommandTarget. Any other ICommand
                // only gets CommandParameter.
                if (command != null && command.CanExecute(CommandParameter, CommandTarget))
                {
                    command.Execute(CommandParameter, CommandTarget);
                }
                else if (command == null && Command.CanExecute(CommandParameter))
                {
                    Command.Execute(CommandParameter);
                }
            }
        }

        private static void OnClearTextCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var textBox = sender as SiCTextBox;
            if (textBox != null)
            {
                textBox.Clear();
                // Clear runs first, so the command always sees an empty Text after ClearText.
                textBox.RaiseCommand();
            }
        }

        private static void OnCanClearTextCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            var textBox = sender as SiCTextBox;
            if (textBox != null)
            {
                // ClearText is only offered while there is text to remove, so a bound clear button
                // is disabled for an empty or null Text.
                canExecute = !String.IsNullOrEmpty(textBox.Text);
            }

            e.CanExecute = canExecute;
        }



        /// <summary>
        /// Indicates that the text of the TextBox has changed.
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Without IsTextCoerced the binding's own UpdateSourceTrigger decides when the source
            // sees the text.
            if (IsTextCoerced)
            {
                // IsTextCoerced == true sorgt dafür, dass der Inhalt sofort in den gebundenen Wert geschrieben wird, ohne Loosing Focus
                var be = GetBindingExpression(SiCTextBox.TextProperty);
                if (be != null)
                {
                    // Pushes every keystroke to the source instead of waiting for focus loss. A
                    // binding that has no source still returns a BindingExpression here.
                    be.UpdateSource();
                }
            }
        }
        /// <summary>
        /// Provides class handling for the PreviewKeyUp event that occurs regardless of whether or not the TextBox is read-only.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            // This runs on key release, after the base handling, so Enter has already been
            // processed by the TextBox when the command fires.
            base.OnPreviewKeyUp(e);

            bool triggerCommand = false;
            // A single-line box runs the command on Enter. A multi-line box needs Ctrl+Enter,
            // because plain Enter inserts a line break there.
            if (!AcceptsReturn)
            {
                triggerCommand = e.Key == Key.Return || e.Key == Key.Return;
            }
            else
            {
                triggerCommand = (e.Key == Key.Return || e.Key == Key.Return) && Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            }

            if (triggerCommand)
            {
                RaiseCommand();
            }
        }
    }

}
