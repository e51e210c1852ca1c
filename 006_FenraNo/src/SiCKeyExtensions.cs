using System.Windows.Input;

namespace FenraNo
{
    /// <summary>
    /// Extension methods for Key.
    /// </summary>
    public static class SiCKeyExtensions
    {
        /// <summary>
        /// To determine if the key is defined as ModifierKey.
        /// </summary>
        /// <param name="currentKey">Source object.</param>
        /// <returns>Indicator if the key is a ModifierKey.</returns>
        public static bool IsModifierKey(this Key currentKey)
        {
            bool result = false;
            switch (currentKey)
            {
                case Key.LWin:
                case Key.RWin:
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                // Key.None also counts as a modifier, so "no key" is treated like a press of a
                // modifier only.
                case Key.None:
                    result = true;
                    break;

                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// To determine if the key is defined.
        /// </summary>
        /// <param name="key">Source key.</param>
        /// <returns>Defined or not.</returns>
        public static bool IsDefinedKey(this Key key)
        {
            // This is a plain numeric range check on the enum, so any integer cast outside
            // None..OemClear is reported as undefined.
            return (key >= Key.None && key <= Key.OemClear);
        }
    }
}
