using System.Collections.Generic;
using System.Windows;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Window services for modal windows: a flag that a window suppresses the lock while it is
    /// shown, and hiding the other windows of the same owner while a modal window is visible.
    /// </summary>
    public static class SiCWindowService
    {
        public static readonly DependencyProperty SuppressesLockProperty = DependencyProperty.RegisterAttached(
            "SuppressesLock", typeof(bool), typeof(SiCWindowService), new PropertyMetadata(false));

        public static bool GetSuppressesLock(DependencyObject obj)
        {
            return (bool)obj.GetValue(SuppressesLockProperty);
        }

        public static void SetSuppressesLock(DependencyObject obj, bool value)
        {
            obj.SetValue(SuppressesLockProperty, value);
        }

        /// <summary>
        /// Windows hidden by HideAllChildWindows, per window that hid them.
        /// </summary>
        private static readonly Dictionary<Window, List<Window>> s_hiddenWindows = new Dictionary<Window, List<Window>>();

        /// <summary>
        /// Hides the visible windows that share window's owner (window itself excepted) and
        /// remembers them for UnhideAllChildWindows.
        /// </summary>
        public static void HideAllChildWindows(Window window)
        {
            if (window == null || window.Owner == null)
                return;

            List<Window> hidden;
            if (!s_hiddenWindows.TryGetValue(window, out hidden))
            {
                hidden = new List<Window>();
                s_hiddenWindows.Add(window, hidden);
            }

            foreach (Window child in window.Owner.OwnedWindows)
            {
                if (child != window && child.IsVisible)
                {
                    child.Hide();
                    hidden.Add(child);
                }
            }
        }

        /// <summary>
        /// Shows again the windows that HideAllChildWindows hid for window.
        /// </summary>
        public static void UnhideAllChildWindows(Window window)
        {
            List<Window> hidden;
            if (window == null || !s_hiddenWindows.TryGetValue(window, out hidden))
                return;

            s_hiddenWindows.Remove(window);
            foreach (Window child in hidden)
                child.Show();
        }
    }
}
