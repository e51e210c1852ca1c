/*
 * Presents an IPv4-style dotted text as four template text boxes named IPPart1 to IPPart4 and
 * keeps this control's own Text and those parts in step. When loaded, it finds the parts, splits
 * Text into them and then listens in both directions: a change of Text re-splits it, and an edit
 * in a part rebuilds the dotted string into Text. Keyboard preview handling moves focus between
 * parts on the period, arrow and backspace keys. Reaching caret index 3 jumps to the next part,
 * and a left mouse-up picks a part and a caret end from the x position. Typed and pasted input
 * must be digits.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using FenraNo.Manager;

namespace FenraNo.InputControls
{
    using System.Windows;
    using System.Windows.Controls;

    public class SiCIPAddressTextBox : TextBox
    {
        /// <summary>
        /// Eight click sectors, two per part, in left-to-right order. getSector returns an int that
        /// is cast straight to this enum, so the order must stay. OnMouseUp puts the caret at the
        /// start of the part for even values and at its end for odd values.
        /// </summary>
        enum sector { IpBox1vorne, IpBox1hinten, IpBox2vorne, IpBox2hinten, IpBox3vorne, IpBox3hinten, IpBox4vorne, IpBox4hinten }
        
        #region private Variables..
        private string _IPString = string.Empty;
        /// <summary>
        /// The four part boxes from the template. Each stays null until its validateTextBox method
        /// finds it, and the TextChanged wiring in OnLoaded happens only once all four are found.
        /// </summary>
        private TextBox _ipTextBox1 = null;
        private TextBox _ipTextBox2 = null;
        private TextBox _ipTextBox3 = null;
        private TextBox _ipTextBox4 = null;
        private UIElement _elementWithFocus = null;
        /// <summary>
        /// Shared by the focus helpers. Callers set it to the currently focused part right before
        /// moveFocus, which reads it and then overwrites it with the newly focused element.
        /// </summary>
        private TextBox _focusedTextbox = null;
        /// <summary>
        /// Kept so that OnUnloaded removes the exact delegate that OnLoaded added to the paste
        /// route.
        /// </summary>
        private DataObjectPastingEventHandler _pasteEventHandler = null;
        #endregion



        #region Dependency Propertie
        /// <summary>
        /// binding dependency property for the width of the Dot-TextBox
        /// </summary>
        public static readonly DependencyProperty PointBoxWidthProperty =
            DependencyProperty.Register("PointBoxWidth", typeof(double), typeof(SiCIPAddressTextBox), new FrameworkPropertyMetadata(10.0));

        public static readonly DependencyProperty BorderBoxWidthProperty =
        DependencyProperty.Register("BorderBoxWidth", typeof(double), typeof(SiCIPAddressTextBox), new FrameworkPropertyMetadata(5.0));

        /// <summary>
        /// TextBoxWidth plus PointBoxWidth is the width getSector treats as one part and its dot.
        /// With the defaults this is 35 + 10 = 45.
        /// </summary>
        public static readonly DependencyProperty TextBoxWidthProperty =
        DependencyProperty.Register("TextBoxWidth", typeof(double), typeof(SiCIPAddressTextBox), new FrameworkPropertyMetadata(35.0));

        #endregion
        #region Konstructor & initialisation
        static SiCIPAddressTextBox()
        {
            // Makes WPF look up the default style keyed by this type instead of TextBox's. That
            // style's template has to contain the IPPart1 to IPPart4 boxes for the part wiring to
            // happen.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCIPAddressTextBox),
                new FrameworkPropertyMetadata(typeof(SiCIPAddressTextBox)));
            
        }

        /// <summary>
        /// Default konstruktor is sowell for event registration..
        /// </summary>
        public SiCIPAddressTextBox()
        {
            // Loaded and Unloaded can fire again when the control is removed and re-added.
            // Subscribing in OnLoaded and unsubscribing in OnUnloaded pairs the handlers with each
            // load.
            this.Loaded += (sender, e) => this.OnLoaded(e);
            this.Unloaded += (sender, e) => this.OnUnloaded(e);
        }
        
        /// <summary>
        /// Event handler that gets called when the control is loaded
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnLoaded(RoutedEventArgs e)
        {
            // Forces the template to be applied now, so Template.FindName can find the parts even
            // before the first layout pass.
            this.ApplyTemplate();

            // Wenn alle Textboxen gefunden wurden, dann Events registrieren,
            if (validateTextBox1() && validateTextBox2() && validateTextBox3() && validateTextBox4())
            {
                // The parts are filled before their TextChanged handlers are attached, so this
                // first copy does not write back into Text through getCompleteIP.
                setInitialValues();
                this.TextChanged += new TextChangedEventHandler(SiCIPAddressTextBox_TextChanged);

                _ipTextBox1.TextChanged += new TextChangedEventHandler(text1_TextChanged);
                _ipTextBox2.TextChanged += new TextChangedEventHandler(text2_TextChanged);
                _ipTextBox3.TextChanged += new TextChangedEventHandler(text3_TextChanged);
                _ipTextBox4.TextChanged += new TextChangedEventHandler(text4_TextChanged);
            }

            // Registered even when a part is missing. Paste events bubble, so pastes into the
            // inner parts also pass through this check.
            _pasteEventHandler = new DataObjectPastingEventHandler(checkPastedInput);
            DataObject.AddPastingHandler(this, _pasteEventHandler);
        }

        /// <summary>
        /// Initiale Werte für die Einzelboxen aus der Mainbox holen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SiCIPAddressTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any change of Text, including the one getCompleteIP makes, re-splits it into the
            // parts. Part edits do not arrive here because their handlers mark the bubbling event
            // handled.
            setInitialValues();
        }

        /// <summary>
        /// Event handler that gets called when the control is unloaded
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnUnloaded(RoutedEventArgs e)
        {
            if (validateTextBox1() && validateTextBox2() && validateTextBox3() && validateTextBox4())
            {
                // Removing a newly created delegate works because delegates compare equal by
                // target and method.
                this.TextChanged -= new TextChangedEventHandler(SiCIPAddressTextBox_TextChanged);

                _ipTextBox1.TextChanged -= new TextChangedEventHandler(text1_TextChanged);
                _ipTextBox2.TextChanged -= new TextChangedEventHandler(text2_TextChanged);
                _ipTextBox3.TextChanged -= new TextChangedEventHandler(text3_TextChanged);
                _ipTextBox4.TextChanged -= new TextChangedEventHandler(text4_TextChanged);
            }


            DataObject.RemovePastingHandler(this, _pasteEventHandler);
        }
        #endregion

        #region Property Wrapper..

        /// <summary>
        /// gets or sets the Width of the Dot-Textbox
        /// </summary>
        public double PointBoxWidth
        {
            get
            {
                return (double)this.GetValue(PointBoxWidthProperty);
            }

            set
            {
                this.SetValue(PointBoxWidthProperty, value);
            }
        }

        public double BorderBoxWidth
        {
            get
            {
                return (double)this.GetValue(BorderBoxWidthProperty);
            }

            set
            {
                this.SetValue(BorderBoxWidthProperty, value);
            }
        }

        public double TextBoxWidth
        {
            get
            {
                return (double)this.GetValue(TextBoxWidthProperty);
            }

            set
            {

                this.SetValue(TextBoxWidthProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Die 4 Werte der Einzeltextboxen in das richtige Textboxformat überführen
        /// </summary>
        public void getCompleteIP()
        {
            // Joins the parts with dots and trims only trailing dots. Parts 192, 168, empty, empty
            // give "192.168.." and then "192.168", while 10, empty, 5, empty stay "10..5". Setting
            // Text then raises this control's TextChanged, which re-splits the result into the
            // parts.
            string completeIP = String.Format("{0}.{1}.{2}.{3}", _ipTextBox1.Text, _ipTextBox2.Text, _ipTextBox3.Text, _ipTextBox4.Text);
            char[] charsToTrim = { '.' };
            string trimmedIP = completeIP.TrimEnd(charsToTrim);
            this.Text = trimmedIP;
        }

        #region TextBox1..TextBox4 Vorhandensein überprüfen..
        /// <summary>
        /// Prüfen ob die TextBox1 vorhanden ist
        /// </summary>
        /// <returns></returns>
        private bool validateTextBox1()
        {
            // Uses the cached part if present, otherwise searches the applied template by name. A
            // false result leaves the field null, so a later call tries again; the other three
            // validators follow the same pattern.
            if (_ipTextBox1 != null)
            {
                return true;
            }
            else
            {
                _ipTextBox1 = this.Template.FindName("IPPart1", this) as TextBox;
                if (_ipTextBox1 != null)
                {
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Prüfen ob die TextBox2 vorhanden ist
        /// </summary>
        /// <returns></returns>
        private bool validateTextBox2()
        {
            if (_ipTextBox2 != null)
            {
                return true;
            }
            else
            {
                _ipTextBox2 = this.Template.FindName("IPPart2", this) as TextBox;
                if (_ipTextBox2 != null)
                {
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Prüfen ob die TextBox3 vorhanden ist
        /// </summary>
        /// <returns></returns>
        private bool validateTextBox3()
        {
            if (_ipTextBox3 != null)
            {
                return true;
            }
            else
            {
                _ipTextBox3 = this.Template.FindName("IPPart3", this) as TextBox;
                if (_ipTextBox3 != null)
                {
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Prüfen ob die TextBox4 vorhanden ist
        /// </summary>
        /// <returns></returns>
        private bool validateTextBox4()
        {
            if (_ipTextBox4 != null)
            {
                return true;
            }
            else
            {
                _ipTextBox4 = this.Template.FindName("IPPart4", this) as TextBox;
                if (_ipTextBox4 != null)
                {
                    return true;
                }
                else return false;
            }
        }
        #endregion

        #region InputBox 1..4 Events..
        /// <summary>
        /// EventHandler Texteingabe in TextBox 1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void text1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged bubbles from the part up to this control. Marking it handled keeps it
            // from reaching SiCIPAddressTextBox_TextChanged, so only getCompleteIP updates Text.
            e.Handled = true;
            getCompleteIP();
            continueInNextTextbox();

        }

        /// <summary>
        /// EventHandler Texteingabe in TextBox 2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void text2_TextChanged(object sender, TextChangedEventArgs e)
        {
            e.Handled = true;
            getCompleteIP();
            continueInNextTextbox();

        }

        /// <summary>
        /// EventHandler Texteingabe in TextBox 3
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void text3_TextChanged(object sender, TextChangedEventArgs e)
        {
            e.Handled = true;
            getCompleteIP();
            continueInNextTextbox();

        }

        /// <summary>
        /// EventHandler Texteingabe in TextBox 4
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void text4_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The last part has no next part, so no focus jump is attempted.
            e.Handled = true;
            getCompleteIP();
        }
        #endregion

        #region Member functions
        /// <summary>
        /// Initiale Werte für die Einzelboxen aus der Mainbox holen
        /// </summary>
        private void setInitialValues()
        {
            // Splits Text on dots and keeps a segment only if it has at most three characters and
            // each one passes validateInputText; rejected segments become empty. For
            // "192.168.1a.7" the parts are 192, 168, empty and 7. A fifth segment is ignored, and
            // empty segments stay empty because the loop over their characters never runs.
            bool bIsIP = true;
            string[] splitt = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
            string[] sIpParts = this.Text.Split('.');

            for (int i = 0; i < sIpParts.Length && i < splitt.Length; i++)
            {
                bIsIP = true;
                foreach (char s in sIpParts[i])
                {
                    if (!validateInputText(s.ToString()) || sIpParts[i].Length > 3)
                    {
                        bIsIP = false;
                        break;
                    }
                }

                if (bIsIP)
                {
                    splitt[i] = sIpParts[i];
                }
            }

            // Once the part handlers are attached, setting these texts runs them, which rebuilds
            // Text from the parts.
            _ipTextBox1.Text = splitt[0];
            _ipTextBox2.Text = splitt[1];
            _ipTextBox3.Text = splitt[2];
            _ipTextBox4.Text = splitt[3];
        }

        /// <summary>
        /// Bei überschreiten der Maximalen Textlänge von 3 Zeichen den Focus augenblicklichen Focus der Textbox auf die nächste Textbox legen
        /// </summary>
        private void continueInNextTextbox()
        {
            // When the caret in the focused part reaches index 3, focus moves right. The next
            // part's text is then selected, so further typing replaces it.
            _focusedTextbox = getFocusedUiElement() as TextBox;
            if (_focusedTextbox != null && _focusedTextbox.CaretIndex == 3)
            {
                moveFocus(FocusNavigationDirection.Right);

                // Focus is read again because moveFocus changed it. If nothing has keyboard focus
                // now, nothing more happens.
                _focusedTextbox = getFocusedUiElement() as TextBox;
                if (_focusedTextbox != null)
                {
                    _focusedTextbox.Focus();
                    _focusedTextbox.CaretIndex = 0;

                    if (_focusedTextbox.Text.Length > 0)
                        _focusedTextbox.Select(0, _focusedTextbox.Text.Length);
                }
            }
        }

        /// <summary>
        /// Liefert das UI Element zurück welches den aktuellen Focus hat.
        /// </summary>
        /// <returns></returns>
        private UIElement getFocusedUiElement()
        {
            // Returns null when nothing has keyboard focus or when the focused element is not a
            // UIElement.
            _elementWithFocus = Keyboard.FocusedElement as UIElement;
            return _elementWithFocus;
        }

        /// <summary>
        /// Ist für das Verschieben des Focus von einer Textbox zur Anderen zuständig.
        /// </summary>
        /// <param name="direction"></param>
        private void moveFocus(FocusNavigationDirection direction)
        {
            // Needs _focusedTextbox to be set to the part to move from; callers check it for null
            // first. The traversal picks the neighbour in the given direction. Left then puts the
            // caret at the end of the new part and Right at its start, so the arrow keys continue
            // across the dot.
            TraversalRequest request = new TraversalRequest(direction);
            
            _focusedTextbox.MoveFocus(request);
            _focusedTextbox = Keyboard.FocusedElement as TextBox;

            if (_focusedTextbox != null)
            {
                _focusedTextbox.Focus();

                if (direction == FocusNavigationDirection.Left)
                {
                        _focusedTextbox.CaretIndex = _focusedTextbox.Text.Length;
                }
                else if (direction == FocusNavigationDirection.Right)
                {
                    _focusedTextbox.CaretIndex = 0;
                }
            }
        }

        /// <summary>
        /// Selektiert den Text der aktuellen Textbox.
        /// </summary>
        private void selectText()
        {
            // Selects all text of the focused part and does nothing when that part is empty.
            _focusedTextbox = getFocusedUiElement() as TextBox;
            if (_focusedTextbox != null)
            {
                if (_focusedTextbox.Text.Length > 0)
                {
                    _focusedTextbox.Select(0, _focusedTextbox.Text.Length);
                }
            }
        }
        #endregion

        #region Control Event Handling

        /// <summary>
        /// Überschreibung der vorhandenen Base-Funktion ermöglicht das Springen im Konfigurierten IP-Adress-Text-Element. Standardverhalten des Elements muss damit nicht mehr auf das Drücken der Pfeil-Tasten reagieren.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // erst BaseElement-Funktionen aufrufen
            
            base.OnKeyDown(e);

            // Preview key events tunnel from this control down to the focused part, so these
            // checks run before the part reacts. A period moves to the next part only when the
            // current part has text and no selection, and the key is then marked handled.
            if (e.Key == Key.OemPeriod)
            {
                _focusedTextbox = getFocusedUiElement() as TextBox;

                if (_focusedTextbox != null)
                {
                    if (_focusedTextbox.SelectedText.Length == 0 && _focusedTextbox.Text.Length>0)
                    {
                        moveFocus(FocusNavigationDirection.Right);
                        selectText();
                        e.Handled = true;
                    }
                }
            }

            else if (e.Key == Key.Left)
            {
                // Left at caret 0 moves to the end of the previous part. In the first part, the
                // key is left to the part box.
                _focusedTextbox = getFocusedUiElement() as TextBox;

                if (_focusedTextbox != null)
                {
                    if (_focusedTextbox.CaretIndex == 0 && _focusedTextbox.Equals(_ipTextBox1) == false)
                    {
                        moveFocus(FocusNavigationDirection.Left);
                        e.Handled = true;
                    }
                }
            }

            else if (e.Key == Key.Right)
            {
                // Right at the end of the text moves to the start of the next part, except in the
                // last part.
                _focusedTextbox = getFocusedUiElement() as TextBox;

                if (_focusedTextbox != null)
                {
                    if (_focusedTextbox.CaretIndex == _focusedTextbox.Text.Length && _focusedTextbox.Equals(_ipTextBox4) == false)
                    {
                        moveFocus(FocusNavigationDirection.Right);
                        e.Handled = true;
                    }
                }
            }

            else if (e.Key == Key.Back)
            {
                // Backspace at caret 0 with no selection moves to the end of the previous part.
                // Because the key is marked handled, that press removes no character.
                _focusedTextbox = getFocusedUiElement() as TextBox;

                if (_focusedTextbox != null)
                {
                    if (_focusedTextbox.CaretIndex == 0 && _focusedTextbox.Equals(_ipTextBox1) == false && _focusedTextbox.SelectedText.Length == 0)
                    {
                        moveFocus(FocusNavigationDirection.Left);
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Delete)
            {
                // Delete is passed on to the base preview handling. Keys not listed above get no
                // special treatment here.
                base.OnPreviewKeyDown(e);
            }
        }

        /// <summary>
        /// Überschreibung der vorhandenen Base-Funktion.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {

            // Rejects typed text that validateInputText refuses, such as letters, a dot or a minus
            // sign, so only digits reach the parts.
            base.OnPreviewTextInput(e);

            // nach gültigem String prüfen
            if (!validateInputText(e.Text))
            {
                // ungültiger String => Eingabe verweigern
                e.Handled = true;
            }
        }

        /// <summary>
        /// Prüft ob es sich bei dem, eingefügten Inhalt, im Clipoard um ein gültigen IP-String handelt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void checkPastedInput(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data can be pasted, with at most three characters, each a digit. "42"
            // passes, while "1234" and "1.2" are cancelled, and non-string data is always
            // cancelled.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string pastedText = e.DataObject.GetData(typeof(String)).ToString();
                if (pastedText.Length > 3)
                {
                    // ungültiger String => Eingabe verweigern
                    e.CancelCommand();
                    return;
                }
                else
                {
                    foreach (char c in pastedText)
                    {
                        if (!validateInputText(c.ToString()))
                        {
                            // ungültiger String => Eingabe verweigern
                            e.CancelCommand();
                            return;
                        }
                    }
                }
            }
            else
            {
                e.CancelCommand();
            } 
        }

        /// <summary>
        /// Prüft ob es sich bei dem eingegeben Wert um eine Numerische Zahl handelt..
        /// </summary>
        /// <param name="inputText"></param>
        /// <returns></returns>
        protected bool validateInputText(string inputText)
        {
            bool bIsNumberChar = false;
            int i;

            // int.TryParse decides: "7" gives true, while "a", "." and an empty string give false.
            // Callers pass single characters, except OnPreviewTextInput, which passes the whole
            // composed text.
            bIsNumberChar = int.TryParse(inputText, out i);

            return bIsNumberChar;
        }

        /// <summary>
        /// Bestimmt den Sektor im IP-Element für den MouseEvent MouseUP
        /// </summary>
        /// <param name="mouseposition"></param>
        /// <returns></returns>
        private sector getSector(double mouseposition)
        {
            // Starts at -1, so a zero width yields a value outside the enum, which OnMouseUp
            // ignores.
            int iLBSector = -1;

            double IPBoxWidth = TextBoxWidth + PointBoxWidth;
            if (IPBoxWidth != 0)
            {

                // With the defaults, the width is 45. x = 20 gives floors of 19/45 and 30/45, both
                // 0, so sector 0 (start of part 1). x = 40 gives 0 and floor(50/45) = 1, which
                // differ, so sector 1 (end of part 1). x = 50 gives 1 and 1, so sector 2. Clicks
                // from x = 35 up to below 46 therefore count as the end of the first part.
                double minValue = (mouseposition - 1) / IPBoxWidth;
                double maxValue = (mouseposition + PointBoxWidth) / IPBoxWidth;

                if (Math.Floor(minValue) != Math.Floor(maxValue))
                {
                    iLBSector = (int)(Math.Floor(minValue) * 2) + 1;
                }
                else
                {
                    iLBSector = (int)(Math.Floor(minValue) * 2);
                }
            }
            // Positions past the fourth part give values above 7, which match no case and fall to
            // default in OnMouseUp.
            return (sector)iLBSector;
        }

        /// <summary>
        /// Überschreibung des Base-MouseUP Events. 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Only the left button is handled, and base handling runs only for that button.
            if (e.ChangedButton == MouseButton.Left)
            {
                base.OnMouseUp(e);

                Point position = e.GetPosition(this);

                double ElementBoxWidth = _ipTextBox1.Width;

                if (position.X < this.Width && position.X > 0)
                {
                    // Focuses the part of the chosen sector and puts its caret at index 0 or at
                    // the end of its text.
                    switch (getSector(position.X))
                    {

                        case SiCIPAddressTextBox.sector.IpBox1vorne:
                            _ipTextBox1.Focus();
                            _ipTextBox1.CaretIndex = 0;
                            break;
                        case SiCIPAddressTextBox.sector.IpBox1hinten:
                            _ipTextBox1.Focus();
                            _ipTextBox1.CaretIndex = _ipTextBox1.Text.Length;
                            break;
                        case SiCIPAddressTextBox.sector.IpBox2vorne:
                            _ipTextBox2.Focus();
                            _ipTextBox2.CaretIndex = 0;
                            break;
                        case SiCIPAddressTextBox.sector.IpBox2hinten:
                            _ipTextBox2.Focus();
                            _ipTextBox2.CaretIndex = _ipTextBox2.Text.Length;
                            break;
                        case SiCIPAddressTextBox.sector.IpBox3vorne:
                            _ipTextBox3.Focus();
                            _ipTextBox3.CaretIndex = 0;
                            break;
                        case SiCIPAddressTextBox.sector.IpBox3hinten:
                            _ipTextBox3.Focus();
                            _ipTextBox3.CaretIndex = _ipTextBox3.Text.Length;
                            break;
                        case SiCIPAddressTextBox.sector.IpBox4vorne:
                            _ipTextBox4.Focus();
                            _ipTextBox4.CaretIndex = 0;
                            break;
                        case SiCIPAddressTextBox.sector.IpBox4hinten:
                            _ipTextBox4.Focus();
                            _ipTextBox4.CaretIndex = _ipTextBox4.Text.Length;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        #region Controls Event Handling & Overrides..
        /// <summary>
        /// Forwards to OnLoaded with the same event arguments; iy below does the same for
        /// OnUnloaded.
        /// </summary>
        void ix(object sender, RoutedEventArgs e)
        {
            OnLoaded(e);
        }

        void iy(object sender, RoutedEventArgs e)
        {
            OnUnloaded(e);
        }
        #endregion
    }
}
