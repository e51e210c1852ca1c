/*
 * Watches keyboard input on one element, the application's main window for the shared instance,
 * and re-raises key events with timing added for a held key. The first non-modifier key down is
 * recorded and starts a dispatcher timer. If that key is released before the timer fires,
 * RealKeyUp is raised; otherwise the tick raises KeyPressedTimeout and the later release raises
 * KeyReleasedTimeout. Forwarded events are withheld while a TextBoxBase has keyboard focus, and,
 * when IsEventForwarding is false, for keys in the prevent list. Handler registration follows the
 * element's Loaded and Unloaded events and SetKeyboardLock.
 */
namespace FenraNo.Manager
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;

    public class SiCKeyboardManager : DependencyObject
    {
        #region Constructor
        /// <summary>
        /// A single flag shared by RegisterEvents and RemoveEvents, so handlers are added at most
        /// once and removed only when added, whichever element is passed.
        /// </summary>
        private bool _eventsRegistered = false;

        /// <summary>
        /// Private and called only from InitInstance, which passes no element, so the main window
        /// is used. It throws when there is no Application or main window yet, so Instance must not
        /// be read before the main window exists.
        /// </summary>
        private SiCKeyboardManager(FrameworkElement assignedElement = null)
        {
            if (assignedElement == null && Application.Current != null && Application.Current.MainWindow != null)
            {
                assignedElement = Application.Current.MainWindow;
            }

            if (assignedElement == null)
            {
                throw new ArgumentNullException("Application.Current.MainWindow");
            }

            // Holds at most one key, because a key is added only while the list is empty.
            this._pressedKeys = new System.Collections.Generic.List<Key>();
            this._preventForwardingKeys = new System.Collections.Generic.List<Key>();

            // Handlers are attached on Loaded (or at once if already loaded) and detached on
            // Unloaded, so nothing is reported while the element is not in the visual tree.
            assignedElement.Loaded += this.AssignedElement_Loaded;
            assignedElement.Unloaded += this.AssignedElement_Unloaded;
            if (assignedElement.IsLoaded)
            {
                this.RegisterEvents(assignedElement);
            }
        }
        #endregion Constructor

        #region DependencyProperties

        /// <summary>
        /// Timeout in milliseconds, read only when a new timer is created; since a stopped timer is
        /// discarded, a changed value applies from the next key press.
        /// </summary>
        public static readonly DependencyProperty KeyPressedTimeoutTimeProperty = DependencyProperty.Register(
            "KeyPressedTimeoutTime",
            typeof(int),
            typeof(SiCKeyboardManager),
            new UIPropertyMetadata(DefaultKeyPressedTimeoutTime));

        public static readonly DependencyProperty IsEventForwardingProperty = DependencyProperty.Register(
            "IsEventForwarding",
            typeof(bool),
            typeof(SiCKeyboardManager),
            new UIPropertyMetadata(true));
        #endregion DependencyProperties

        #region Constants
        public const int DefaultKeyPressedTimeoutTime = 500;
        #endregion Constants

        #region Variables
        /// <summary>
        /// Null whenever no timeout is pending; StopKeyPressedTimeoutTimer discards it so the next
        /// press builds a fresh one.
        /// </summary>
        private DispatcherTimer _keyPressedTimeoutTimer;
        private System.Collections.Generic.List<Key> _pressedKeys;
        private System.Collections.Generic.List<Key> _preventForwardingKeys;
        /// <summary>
        /// Records that KeyPressedTimeout reached a subscriber, so the matching KeyReleasedTimeout
        /// is still delivered if a text box gained focus meanwhile.
        /// </summary>
        private bool _isKeyPressedTimeoutRaised = false;
        #endregion Variables

        #region Events
        /// <summary>
        /// Raised when the tracked key is still down once KeyPressedTimeoutTime has elapsed.
        /// </summary>
        public event SiCKeyPressedTimoutEventHandler KeyPressedTimeout;

        /// <summary>
        /// Raised on release of the tracked key after KeyPressedTimeout has already fired.
        /// </summary>
        public event KeyEventHandler KeyReleasedTimeout;

        /// <summary>
        /// Raised when a non-modifier key is released while the timeout timer is still running.
        /// </summary>
        public event KeyEventHandler RealKeyUp;

        public event KeyEventHandler PreviewKeyDown;

        public event KeyEventHandler PreviewKeyUp;

        public event KeyEventHandler KeyDown;

        public event KeyEventHandler KeyUp;
        #endregion Events

        #region Properties

        [Browsable(false)]
        public int KeyPressedTimeoutTime
        {
            get { return (int)this.GetValue(KeyPressedTimeoutTimeProperty); }
            set { this.SetValue(KeyPressedTimeoutTimeProperty, value); }
        }

        [Browsable(false)]
        /// <summary>
        /// If this flag is set to false all KeyDown, KeyUp events, which has already been used
        /// by a SiCKeyGesture will not be forwarded.
        /// </summary>
        public bool IsEventForwarding
        {
            get { return (bool)this.GetValue(IsEventForwardingProperty); }
            set { this.SetValue(IsEventForwardingProperty, value); }
        }

        /// <summary>
        /// Builds the shared instance on first read; the constructor's precondition on the main
        /// window applies here.
        /// </summary>
        public static SiCKeyboardManager Instance
        {
            get
            {
                InitInstance();
                return _instance;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Duplicates are ignored, so one RemovePreventKey call always removes a key entirely.
        /// </summary>
        public void AddPreventKey(Key currentKey)
        {
            if (!this._preventForwardingKeys.Contains(currentKey))
            {
                this._preventForwardingKeys.Add(currentKey);
            }
        }

        public void RemovePreventKey(Key currentKey)
        {
            this._preventForwardingKeys.Remove(currentKey);
        }

        public void ClearPreventSiCKeyGestures()
        {
            this._preventForwardingKeys.Clear();
        }

        /// <summary>
        /// Locking removes the handlers and unlocking adds them; because of the shared flag,
        /// unlocking while already registered and locking while unregistered both do nothing.
        /// </summary>
        public void SetKeyboardLock(FrameworkElement sender, bool isLocked)
        {
            if (isLocked)
            {
                this.RemoveEvents(sender);
            }
            else
            {
                this.RegisterEvents(sender);
            }
        }

        /// <summary>
        /// handledEventsToo is true, so key events already marked handled by inner elements still
        /// reach the manager. KeyDown and KeyUp go straight to the Raise methods, while the preview
        /// events first pass through the timing handlers.
        /// </summary>
        private void RegisterEvents(FrameworkElement owner)
        {
            if (this._eventsRegistered) return;
            owner.AddHandler(FrameworkElement.PreviewKeyDownEvent, new KeyEventHandler(this.AssignedElement_PreviewKeyDown), true);
            owner.AddHandler(FrameworkElement.PreviewKeyUpEvent, new KeyEventHandler(this.AssignedElement_PreviewKeyUp), true);
            owner.AddHandler(FrameworkElement.KeyDownEvent, new KeyEventHandler(this.RaiseKeyDown), true);
            owner.AddHandler(FrameworkElement.KeyUpEvent, new KeyEventHandler(this.RaiseKeyUp), true);
            owner.AddHandler(FrameworkElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(this.AssignedElement_LostKeyboardFocus), true);
            this._eventsRegistered = true;
        }

        /// <summary>
        /// RemoveHandler matches delegates by target and method, so these newly created delegates
        /// remove the ones added in RegisterEvents.
        /// </summary>
        private void RemoveEvents(FrameworkElement owner)
        {
            if (!this._eventsRegistered) return;
            owner.RemoveHandler(FrameworkElement.PreviewKeyDownEvent, new KeyEventHandler(this.AssignedElement_PreviewKeyDown));
            owner.RemoveHandler(FrameworkElement.PreviewKeyUpEvent, new KeyEventHandler(this.AssignedElement_PreviewKeyUp));
            owner.RemoveHandler(FrameworkElement.KeyDownEvent, new KeyEventHandler(this.RaiseKeyDown));
            owner.RemoveHandler(FrameworkElement.KeyUpEvent, new KeyEventHandler(this.RaiseKeyUp));
            owner.RemoveHandler(FrameworkElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(this.AssignedElement_LostKeyboardFocus));
            this._eventsRegistered = false;
        }

        private bool HasSiCKeyGesture(Key currentKey)
        {
            bool result = false;
            foreach (Key preventForwardingKey in this._preventForwardingKeys)
            {
                if (preventForwardingKey == currentKey)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// An existing timer is stopped and started again, so with the default the 500 ms count
        /// begins anew from this call.
        /// </summary>
        private void RestartKeyPressedTimeoutTimer()
        {
            if (this._keyPressedTimeoutTimer == null)
            {
                this._keyPressedTimeoutTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, this.KeyPressedTimeoutTime), DispatcherPriority.Send, this.KeyPressedTimeoutTimer_Tick, this.Dispatcher);
            }
            else
            {
                this._keyPressedTimeoutTimer.Stop();
            }

            this._keyPressedTimeoutTimer.Start();
        }

        /// <summary>
        /// Unhooking Tick and dropping the timer makes IsKeyPressedTimeoutTimerEnabled return false
        /// afterwards.
        /// </summary>
        private void StopKeyPressedTimeoutTimer()
        {
            if (this._keyPressedTimeoutTimer != null)
            {
                this._keyPressedTimeoutTimer.Stop();
                this._keyPressedTimeoutTimer.Tick -= this.KeyPressedTimeoutTimer_Tick;
                this._keyPressedTimeoutTimer = null;
            }
        }

        private bool IsKeyPressedTimeoutTimerEnabled()
        {
            bool result = false;
            if (this._keyPressedTimeoutTimer != null)
            {
                result = this._keyPressedTimeoutTimer.IsEnabled;
            }

            return result;
        }

        /// <summary>
        /// Only TextBoxBase-derived controls count as text input; a null focused element or any
        /// other type gives false.
        /// </summary>
        private bool IsInputFocus()
        {
            bool result = false;
            TextBoxBase textBox = Keyboard.FocusedElement as TextBoxBase;
            if (textBox != null)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Delivered only with subscribers and no text focus; the empty virtual hook runs before
        /// the subscribers, and the flag then marks the timeout as delivered.
        /// </summary>
        protected void RaiseKeyPressedTimeout(SiCKeyPressedTimoutEventArgs args)
        {
            SiCKeyPressedTimoutEventHandler handler = this.KeyPressedTimeout;
            if (handler != null && !this.IsInputFocus())
            {
                this.OnKeyPressedTimeout(args);
                handler(this, args);
                this._isKeyPressedTimeoutRaised = true;
            }
        }

        /// <summary>
        /// Delivered when no text box has focus, or when the press timeout was delivered, so a
        /// delivered press timeout is paired with its release. The flag is cleared in every case.
        /// </summary>
        protected void RaiseKeyReleasedTimeout(KeyEventArgs args)
        {
            KeyEventHandler handler = this.KeyReleasedTimeout;
            if (handler != null && (!this.IsInputFocus() || this._isKeyPressedTimeoutRaised))
            {
                this.OnKeyReleasedTimeout(args);
                handler(this, args);
            }

            this._isKeyPressedTimeoutRaised = false;
        }

        protected void RaiseRealKeyUp(KeyEventArgs args)
        {
            KeyEventHandler handler = this.RealKeyUp;
            if (handler != null && !this.IsInputFocus())
            {
                this.OnRealKeyUp(args);
                handler(this, args);
            }
        }

        protected void RaisePreviewKeyUp(object sender, KeyEventArgs args)
        {
            KeyEventHandler handler = this.PreviewKeyUp;
            // The condition reduces to: forward when IsEventForwarding is true or the key is not
            // in the prevent list. Example: with forwarding off and Key.Enter added through
            // AddPreventKey, Enter is withheld and every other key passes.
            if (handler != null && !this.IsInputFocus() && (this.IsEventForwarding || (!this.IsEventForwarding && !this.HasSiCKeyGesture(args.Key))))
            {
                handler(sender, args);
            }
        }

        protected void RaisePreviewKeyDown(object sender, KeyEventArgs args)
        {
            KeyEventHandler handler = this.PreviewKeyDown;
            if (handler != null && !this.IsInputFocus() && (this.IsEventForwarding || (!this.IsEventForwarding && !this.HasSiCKeyGesture(args.Key))))
            {
                handler(sender, args);
            }
        }

        protected void RaiseKeyUp(object sender, KeyEventArgs args)
        {
            KeyEventHandler handler = this.KeyUp;
            if (handler != null && !this.IsInputFocus() && (this.IsEventForwarding || (!this.IsEventForwarding && !this.HasSiCKeyGesture(args.Key))))
            {
                handler(sender, args);
            }
        }

        protected void RaiseKeyDown(object sender, KeyEventArgs args)
        {
            KeyEventHandler handler = this.KeyDown;
            if (handler != null && !this.IsInputFocus() && (this.IsEventForwarding || (!this.IsEventForwarding && !this.HasSiCKeyGesture(args.Key))))
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Empty hooks, each called just before its event's subscribers and only when that event is
        /// delivered.
        /// </summary>
        protected virtual void OnKeyPressedTimeout(SiCKeyPressedTimoutEventArgs args)
        {
        }

        protected virtual void OnKeyReleasedTimeout(KeyEventArgs args)
        {
        }

        protected virtual void OnRealKeyUp(KeyEventArgs args)
        {
        }
        #endregion Methods

        #region eventHandler
        private void AssignedElement_Loaded(object sender, RoutedEventArgs e)
        {
            this.RegisterEvents(sender as FrameworkElement);
        }

        /// <summary>
        /// Also forgets the tracked key and cancels a pending timeout, so no timeout fires while
        /// the element is out of the tree.
        /// </summary>
        private void AssignedElement_Unloaded(object sender, RoutedEventArgs e)
        {
            this.RemoveEvents(sender as FrameworkElement);
            this._pressedKeys.Clear();
            this.StopKeyPressedTimeoutTimer();
        }

        private void AssignedElement_PreviewKeyDown(object sender, KeyEventArgs args)
        {
            Key key = args.Key;
            // WPF reports Alt combinations and F10 as Key.System, with the actual key in
            // SystemKey.
            if (key == Key.System)
            {
                key = args.SystemKey;
            }

            // Repeated key-downs of a held key find the list non-empty, so auto-repeat does not
            // restart the timer and postpone the timeout.
            if (this._pressedKeys.Count == 0 && !key.IsModifierKey())
            {
                this._pressedKeys.Add(key);
                this.RestartKeyPressedTimeoutTimer();
            }

            this.RaisePreviewKeyDown(sender, args);
        }

        private void AssignedElement_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs args)
        {
            // The timer is left running; clearing the list means a later release no longer
            // matches, so KeyReleasedTimeout is not raised for that key.
            if (this._pressedKeys != null)
            {
                this._pressedKeys.Clear();
            }
        }

        private void AssignedElement_PreviewKeyUp(object sender, KeyEventArgs args)
        {
            Key key = args.Key;
            if (key == Key.System)
            {
                key = args.SystemKey;
            }

            // Example with 500 ms: pressing A and releasing after 300 ms finds the timer running
            // and raises RealKeyUp; holding it 800 ms raises KeyPressedTimeout at 500 ms and
            // KeyReleasedTimeout on release. The first branch applies to any non-modifier release,
            // not only the tracked key.
            if (!key.IsModifierKey())
            {
                if (this.IsKeyPressedTimeoutTimerEnabled())
                {
                    this.RaiseRealKeyUp(args);
                    this.StopKeyPressedTimeoutTimer();
                    this._pressedKeys.Clear();
                }
                else if (this._pressedKeys.Contains(key))
                {
                    this.RaiseKeyReleasedTimeout(args);
                    this._pressedKeys.Clear();
                }
            }

            this.RaisePreviewKeyUp(sender, args);
        }

        private void KeyPressedTimeoutTimer_Tick(object sender, EventArgs args)
        {
            // Stopping first makes the timeout fire once per press; the timestamp is milliseconds
            // since local midnight, and the key list is copied into the arguments.
            this.StopKeyPressedTimeoutTimer();
            this.RaiseKeyPressedTimeout(new SiCKeyPressedTimoutEventArgs(Keyboard.PrimaryDevice, Convert.ToInt32(DateTime.Now.TimeOfDay.TotalMilliseconds), this._pressedKeys.ToArray()));
        }
        #endregion eventHandler

        #region Singleton

        private static SiCKeyboardManager _instance;

        internal static void InitInstance()
        {
            if (_instance == null)
            {
                _instance = new SiCKeyboardManager();
            }
        }
        #endregion Singleton
    }
}
