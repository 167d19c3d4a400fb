/*
 * Tests the overlay's fullscreen rectangle, built from displays made in memory, and the error log
 * that ErrorHandlerCommon writes to the temp folder. Neither test opens a window or needs a real
 * monitor.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using LorveTro;
using LorveTro.Utility;
using Talsatec;
using Xunit;

namespace LorveTro.Tests
{
    /// <summary>
    /// The parts of LorveTro that run without WPF: the overlay's fullscreen rectangle and the
    /// maker's error log.
    /// </summary>
    public class LorveTroTests
    {
        /// <summary>
        /// Builds a display from a native rectangle with no real monitor handle. The work area is
        /// set equal to the monitor, and Init sets the struct size as the native call would.
        /// </summary>
        private static DisplayMonitor Display(int left, int top, int right, int bottom)
        {
            Win32MonitorInfoEx info = new Win32MonitorInfoEx();
            info.Init();
            info.Monitor = new Win32Rect { Left = left, Top = top, Right = right, Bottom = bottom };
            info.WorkArea = info.Monitor;
            return new DisplayMonitor(IntPtr.Zero, info);
        }

        [Fact]
        public void GetFullscreen_UnitesTheDisplaysMonitorRectangles()
        {
            DisplayMonitor primary = Display(0, 0, 1920, 1080);
            DisplayMonitor left = Display(-1280, 100, 0, 1124);

            Rect fullscreen = Extensions.GetFullscreen(new[] { primary, left });

            // The union of 0,0 to 1920,1080 and -1280,100 to 0,1124 runs from left -1280, top 0 to
            // right 1920, bottom 1124, so its width is 3200 and its height 1124.
            Assert.Equal(new Rect(-1280, 0, 3200, 1124), fullscreen);
            Assert.Equal(1280, left.Width);
            // With one display the union starts from Empty, so that display's own rectangle comes
            // back unchanged.
            Assert.Equal(new Rect(0, 0, 1920, 1080), Extensions.GetFullscreen(new[] { primary }));
        }

        [Fact]
        public void LogError_WritesTheExceptionAndItsInnerExceptionToTheTempLog()
        {
            string log = Path.Combine(Path.GetTempPath(), "Talsatec.LorveTro.log");
            // The log is deleted first so the assertions see only this run's text. File.Delete
            // does not throw when the file is missing.
            File.Delete(log);

            ErrorHandlerCommon.LogError(new InvalidOperationException("outer failure", new ArgumentException("inner failure")));

            // The log is read as UTF-16, the encoding the test expects it to be written in.
            string text = File.ReadAllText(log, Encoding.Unicode);
            Assert.Contains("[ERR]: Message: outer failure", text);
            Assert.Contains("Type: System.InvalidOperationException", text);
            Assert.Contains("Inner Exception Start", text);
            Assert.Contains("\tMessage: inner failure", text);
        }
    }
}
