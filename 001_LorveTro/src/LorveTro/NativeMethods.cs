/*
 * Declares the user32 calls and structs used to list the displays, read their rectangles, and read
 * and rewrite a window's extended style. The structs are laid out in sequence so the marshaller
 * copies them field by field to and from the native calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace LorveTro
{
    /// <summary>
    /// A native RECT: the right and bottom edges are exclusive.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Win32Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// The right edge is exclusive, so no 1 is added. For example, Left -1280 and Right 0 give
        /// a width of 1280.
        /// </summary>
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public static implicit operator Rect(Win32Rect rect)
        {
            return new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
        }
    }

    /// <summary>
    /// The native MONITORINFOEX; Init must set the size before GetMonitorInfo fills it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct Win32MonitorInfoEx
    {
        public int Size;
        public Win32Rect Monitor;
        public Win32Rect WorkArea;
        public uint Flags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;

        public void Init()
        {
            // GetMonitorInfo reads Size to tell which struct it was given. With the size of this
            // larger struct it also fills DeviceName.
            Size = Marshal.SizeOf(typeof(Win32MonitorInfoEx));
            DeviceName = string.Empty;
        }
    }

    internal static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, ref Win32MonitorInfoEx lpmi);

        [DllImport("user32.dll")]
        internal static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, EnumMonitorsDelegate lpfnEnum, IntPtr dwData);

        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hWnd, WindowLongFlags nIndex);

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hWnd, WindowLongFlags nIndex, int dwNewLong);
    }
}
