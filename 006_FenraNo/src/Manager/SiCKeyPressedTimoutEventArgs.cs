namespace FenraNo.Manager
{
    using System.Windows.Input;

    public delegate void SiCKeyPressedTimoutEventHandler(object sender, SiCKeyPressedTimoutEventArgs args);

    /// <summary>
    /// Raised when keys have been held longer than the long-press threshold.
    /// </summary>
    public class SiCKeyPressedTimoutEventArgs : KeyboardEventArgs
    {
        public SiCKeyPressedTimoutEventArgs(KeyboardDevice keyboard, int timestamp, Key[] pressedKeys)
            : base(keyboard, timestamp)
        {
            this.PressedKeys = pressedKeys;
        }

        public Key[] PressedKeys { get; private set; }
    }
}
