/*
 * Captures one display's device name, size, full bounds and work area from a Win32 monitor handle;
 * the values are read once at construction and the get-only properties never refresh.
 */
using System;
using System.Windows;

namespace LorveTro.Utility
{
    public class DisplayMonitor
    {
        public IntPtr Handle { get; }
        public string Name { get; }
        public double Width { get; }
        public double Height { get; }

        public Rect Monitor { get; }
        public Rect WorkArea { get; }

        public DisplayMonitor(IntPtr handle)
        {
            Win32MonitorInfoEx win32MonitorInfo = new Win32MonitorInfoEx();
            win32MonitorInfo.Init();
            // If GetMonitorInfo fails, no property is set: Handle stays zero, Name null and both
            // rectangles zero-sized.
            if (NativeMethods.GetMonitorInfo(handle, ref win32MonitorInfo))
            {
                Handle = handle;
                Name = win32MonitorInfo.DeviceName;
                Width = win32MonitorInfo.Monitor.Width;
                Height = win32MonitorInfo.Monitor.Height;
                Monitor = win32MonitorInfo.Monitor;
                WorkArea = win32MonitorInfo.WorkArea;
            }
        }

        /// <summary>
        /// Builds from monitor info the caller already fetched, with no native call and no failure
        /// path.
        /// </summary>
        internal DisplayMonitor(IntPtr handle, Win32MonitorInfoEx monitorInfo)
        {
            Handle = handle;
            Name = monitorInfo.DeviceName;
            Width = monitorInfo.Monitor.Width;
            Height = monitorInfo.Monitor.Height;
            Monitor = monitorInfo.Monitor;
            WorkArea = monitorInfo.WorkArea;
        }
    }
}
