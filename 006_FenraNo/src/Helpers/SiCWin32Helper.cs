using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace FenraNo.Helpers
{
    /// <summary>
    /// Win32 calls on WPF windows: the real window rectangle and the z-order.
    /// </summary>
    public static class SiCWin32Helper
    {
        public static class Types
        {
            /// <summary>
            /// Win32 RECT, as handed over by WM_MOVING and GetWindowRect.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;

                public Rect ToSystemWindowsRect()
                {
                    return new Rect(Left, Top, Math.Max(0, Right - Left), Math.Max(0, Bottom - Top));
                }

                /// <summary>
                /// Rounds each edge to the nearest whole pixel.
                /// </summary>
                public static RECT FromSystemWindowsRect(Rect rect)
                {
                    RECT result;
                    result.Left = (int)Math.Round(rect.Left);
                    result.Top = (int)Math.Round(rect.Top);
                    result.Right = (int)Math.Round(rect.Right);
                    result.Bottom = (int)Math.Round(rect.Bottom);
                    return result;
                }
            }
        }

        private const uint GW_HWNDNEXT = 2;

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowRect(IntPtr hWnd, out Types.RECT lpRect);

        [DllImport("user32.dll")]
        private static extern IntPtr GetTopWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        /// <summary>
        /// The window's rectangle as Win32 reports it, also when it is maximized or minimized.
        /// Rect.Empty while the window has no handle.
        /// </summary>
        public static Rect GetWindowRect(Window window)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            Types.RECT rect;
            if (handle == IntPtr.Zero || !GetWindowRect(handle, out rect))
                return Rect.Empty;
            return rect.ToSystemWindowsRect();
        }

        /// <summary>
        /// The windows in z-order, uppermost first. Windows without a handle come last, in their
        /// given order.
        /// </summary>
        public static List<Window> SortWindowsTopToBottom(IEnumerable<Window> windows)
        {
            List<Window> unsorted = windows.ToList();
            Dictionary<IntPtr, Window> byHandle = new Dictionary<IntPtr, Window>();
            foreach (Window window in unsorted)
            {
                IntPtr handle = new WindowInteropHelper(window).Handle;
                if (handle != IntPtr.Zero && !byHandle.ContainsKey(handle))
                    byHandle.Add(handle, window);
            }

            List<Window> result = new List<Window>();
            for (IntPtr hWnd = GetTopWindow(IntPtr.Zero); hWnd != IntPtr.Zero && result.Count < byHandle.Count; hWnd = GetWindow(hWnd, GW_HWNDNEXT))
            {
                Window window;
                if (byHandle.TryGetValue(hWnd, out window))
                    result.Add(window);
            }
            foreach (Window window in unsorted)
            {
                if (!result.Contains(window))
                    result.Add(window);
            }
            return result;
        }
    }
}
