using System.Windows;
using FenraNo.Helpers;

namespace FenraNo.Common.Extensions
{
    /// <summary>
    /// Extensions on Window.
    /// </summary>
    public static class SiCWindowExtensions
    {
        /// <summary>
        /// The window's rectangle on screen. Left and Top hold the restore position while the
        /// window is maximized or minimized, so the rectangle is then asked from Win32.
        /// </summary>
        public static Rect GetBounds(this Window window)
        {
            if (window == null)
                return Rect.Empty;
            if (window.WindowState == WindowState.Normal)
                return new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
            return SiCWin32Helper.GetWindowRect(window);
        }
    }
}
