using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace LorveTro.Utility
{
    internal static class Utils
    {
        #region Methods

        /// <summary>
        /// Splits a packed 0xAARRGGBB value into a colour; the value is negative when alpha is 0x80
        /// or more.
        /// </summary>
        public static Color ColorFromArgb(int argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        /// <summary>
        /// Adds the Transparent and Layered extended styles, so mouse input passes through the window.
        /// </summary>
        public static void MakeWindowClickThrough(IntPtr handle)
        {
            int exStyle = NativeMethods.GetWindowLong(handle, WindowLongFlags.GWL_EXSTYLE);
            NativeMethods.SetWindowLong(handle, WindowLongFlags.GWL_EXSTYLE,
                exStyle | (int)(WindowStylesEx.Transparent | WindowStylesEx.Layered));
        }

        /// <summary>
        /// A DisplayMonitor for every display attached to the desktop.
        /// </summary>
        public static List<DisplayMonitor> GetDisplays()
        {
            List<DisplayMonitor> displays = new();
            NativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero,
                (IntPtr hMonitor, IntPtr hdcMonitor, ref Win32Rect lprcMonitor, IntPtr dwData) =>
                {
                    Win32MonitorInfoEx monitorInfo = new();
                    monitorInfo.Init();
                    if (NativeMethods.GetMonitorInfo(hMonitor, ref monitorInfo))
                    {
                        displays.Add(new DisplayMonitor(hMonitor, monitorInfo));
                    }
                    return true;
                }, IntPtr.Zero);
            return displays;
        }

        #endregion
    }
}
