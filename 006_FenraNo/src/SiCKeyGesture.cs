using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace FenraNo
{
    /// <summary>
    /// Implements a gesture that a key combination was pressed.
    /// </summary>
    public class SiCKeyGesture : InputGesture
    {
        /// <summary>
        /// The gesture must not be a ModifierKey.
        /// </summary>
        private const string ArgumentExceptionMessage = "Die KeyGesture kann nicht erzeugt werden, weil der Key als Modifier gesetzt ist.";

        /// <summary>
        /// Backing store for the current key.
        /// </summary>
        private Key key;
        /// <summary>
        /// Backing store for the modifier.
        /// </summary>
        private ModifierKeys modifierKeys;
        /// <summary>
        /// Backing store of the current key activation trigger.
        /// </summary>
        private SiEActivationTrigger activationTrigger;

        /// <summary>
        /// The current key.
        /// </summary>
        public Key CurrentKey
        {
            get
            {
                return this.key;
            }
            private set
            {
                this.key = value;
            }
        }

        /// <summary>
        /// The current modifier.
        /// </summary>
        public ModifierKeys Modifiers
        {
            get
            {
                return this.modifierKeys;
            }
            private set
            {
                this.modifierKeys = value;
            }
        }

        /// <summary>
        /// The current key activation trigger.
        /// </summary>
        public SiEActivationTrigger CurrentActivationTrigger
        {
            get
            {
                return this.activationTrigger;
            }
            private set
            {
                this.activationTrigger = value;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="currentKey">The current key.</param>
        /// <param name="modifiers">The current modifiers.</param>
        /// <param name="currentActivationTrigger">the current key activation trigger.</param>
        /// <exception cref="InvalidEnumArgumentException">The modifier or the key activation state is not defined.</exception>
        public SiCKeyGesture(Key currentKey, ModifierKeys modifiers = ModifierKeys.None, SiEActivationTrigger currentActivationTrigger = SiEActivationTrigger.Normal)
        {
            // Only the modifiers and the trigger are validated; the key is stored as given,
            // Key.None included.
            if (!ModifierKeysConverter.IsDefinedModifierKeys(modifiers))
            {
                throw new InvalidEnumArgumentException("modifiers", (int)modifiers, typeof(ModifierKeys));
            }
            if (!IsDefinedActivationTrigger(currentActivationTrigger))
            {
                throw new InvalidEnumArgumentException("currentKeyAction", (int)currentActivationTrigger, typeof(SiEActivationTrigger));
            }
            this.CurrentKey = currentKey;
            this.Modifiers = modifiers;
            this.CurrentActivationTrigger = currentActivationTrigger;
        }

        /// <summary>
        /// To determine if the key activation state is defined.
        /// </summary>
        /// <param name="activationTrigger">The key activation state.</param>
        /// <returns><b>true</b> if the key activation state is defined, otherwise <b>false</b>.</returns>
        public static bool IsDefinedActivationTrigger(SiEActivationTrigger activationTrigger)
        {
            // Accepts every value from Normal to PreviewKeyDown inclusive by numeric order, so it
            // depends on those two being the lowest and highest values of the enum.
            return activationTrigger >= SiEActivationTrigger.Normal && activationTrigger <= SiEActivationTrigger.PreviewKeyDown;
        }

        /// <summary>
        /// Determines if a given object corresponds to this gesture.
        /// </summary>
        /// <param name="targetElement">The object targeted by the gesture.</param>
        /// <param name="inputEventArgs">Event arguments for the KeyDown event.</param>
        /// <returns><b>true</b> if the key combination matches, otherwise <b>false</b>.</returns>
        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            bool matches = false;
            // Input that is not from the keyboard, such as mouse events, never matches.
            KeyEventArgs inputArgs = inputEventArgs as KeyEventArgs;

            if (inputArgs != null && inputArgs.Key.IsDefinedKey())
            {
                Key eventKey = inputArgs.Key;

                // For System Keys. For example Alt keys.
                // Some KeyBindings will not be fired if Key.System is used.
                if (eventKey == Key.System)
                {
                    // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so
                    // a gesture for Alt+F compares against F.
                    eventKey = inputArgs.SystemKey;
                }

                // Modifiers must equal the live keyboard state exactly, e.g. a Ctrl+S gesture does
                // not match Ctrl+Shift+S. A gesture key of None matches any key with those
                // modifiers. The activation trigger plays no part here.
                matches = (CurrentKey == eventKey || CurrentKey == Key.None) && Modifiers == Keyboard.Modifiers;
            }

            return matches;
        }
    }
}
