using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ScreenRuler
{
    /// <summary>
    /// Reports where the text caret of the foreground window is, in screen coordinates. On Windows
    /// it listens to the caret's location changes and to foreground window changes through user32
    /// WinEvent hooks. The hooks are out of context, so the event is raised on the thread that
    /// started them, the UI thread.
    /// </summary>
    public class CaretPosTracker
    {
        #region Nested type: CaretPosTrackingEventArgs

        /// <summary>
        /// Carries the caret's rectangle. Top is -1 when the foreground window has no caret.
        /// </summary>
        public class CaretPosTrackingEventArgs : EventArgs
        {
            public CaretPosTrackingEventArgs(Rectangle caretPos)
            {
                CaretPos = caretPos;
            }

            public Rectangle CaretPos { get; private set; }
        }

        #endregion

        public delegate void CaretPosChangedEventHandler(CaretPosTracker sender, CaretPosTrackingEventArgs e);

        /// <summary>
        /// Raised whenever the caret moves or another window comes to the foreground.
        /// </summary>
        public event CaretPosChangedEventHandler CaretPosChanged;

        // ---------------------------------------------------------------------
        // Fields

        private const uint EVENT_SYSTEM_FOREGROUND = 0x0003;
        private const uint EVENT_OBJECT_LOCATIONCHANGE = 0x800B;
        private const uint WINEVENT_OUTOFCONTEXT = 0x0000;
        private const int OBJID_CARET = -8;

        private delegate void WinEventDelegate(IntPtr hWinEventHook, uint eventType, IntPtr hwnd,
                                               int idObject, int idChild, uint dwEventThread, uint dwmsEventTime);

        /// <summary>
        /// Held in a field so the garbage collector keeps the callback alive while the hooks use it.
        /// </summary>
        private WinEventDelegate mWinEventProc;
        private IntPtr mCaretHook = IntPtr.Zero;
        private IntPtr mForegroundHook = IntPtr.Zero;

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct GUITHREADINFO
        {
            public int cbSize;
            public uint flags;
            public IntPtr hwndActive;
            public IntPtr hwndFocus;
            public IntPtr hwndCapture;
            public IntPtr hwndMenuOwner;
            public IntPtr hwndMoveSize;
            public IntPtr hwndCaret;
            public RECT rcCaret;
        }

        [DllImport("user32.dll", EntryPoint = "SetWinEventHook")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc,
                                                     WinEventDelegate lpfnWinEventProc, uint idProcess,
                                                     uint idThread, uint dwFlags);

        [DllImport("user32.dll", EntryPoint = "UnhookWinEvent")]
        private static extern bool UnhookWinEvent(IntPtr hWinEventHook);

        [DllImport("user32.dll", EntryPoint = "GetGUIThreadInfo")]
        private static extern bool GetGUIThreadInfo(uint idThread, ref GUITHREADINFO lpgui);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);

        [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref Point lpPoint);

        // ---------------------------------------------------------------------
        // Methods

        /// <summary>
        /// Starts following the caret. Where there is no user32 (Mono on Linux) nothing is followed.
        /// </summary>
        public void StartCaretHook()
        {
            try {
                StopCaretHook();
                mWinEventProc = WinEventProc;
                mCaretHook = SetWinEventHook(EVENT_OBJECT_LOCATIONCHANGE, EVENT_OBJECT_LOCATIONCHANGE, IntPtr.Zero,
                                             mWinEventProc, 0, 0, WINEVENT_OUTOFCONTEXT);
                mForegroundHook = SetWinEventHook(EVENT_SYSTEM_FOREGROUND, EVENT_SYSTEM_FOREGROUND, IntPtr.Zero,
                                                  mWinEventProc, 0, 0, WINEVENT_OUTOFCONTEXT);
            } catch {
            }
        }

        /// <summary>
        /// Stops following the caret.
        /// </summary>
        public void StopCaretHook()
        {
            try {
                if (mCaretHook != IntPtr.Zero) {
                    UnhookWinEvent(mCaretHook);
                    mCaretHook = IntPtr.Zero;
                }
                if (mForegroundHook != IntPtr.Zero) {
                    UnhookWinEvent(mForegroundHook);
                    mForegroundHook = IntPtr.Zero;
                }
            } catch {
            }
        }

        private void WinEventProc(IntPtr hWinEventHook, uint eventType, IntPtr hwnd,
                                  int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            try {
                // Location changes of anything but the caret are ignored.
                if (eventType == EVENT_OBJECT_LOCATIONCHANGE && idObject != OBJID_CARET) {
                    return;
                }
                CaretPosChangedEventHandler handler = CaretPosChanged;
                if (handler != null) {
                    handler(this, new CaretPosTrackingEventArgs(GetCaretPos()));
                }
            } catch {
            }
        }

        /// <summary>
        /// The caret of the foreground window's thread in screen coordinates, or a rectangle with
        /// Top == -1 when that window has no caret.
        /// </summary>
        private static Rectangle GetCaretPos()
        {
            GUITHREADINFO info = new GUITHREADINFO();
            info.cbSize = Marshal.SizeOf(info);
            uint threadId = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            if (!GetGUIThreadInfo(threadId, ref info) || info.hwndCaret == IntPtr.Zero) {
                return new Rectangle(-1, -1, 0, 0);
            }

            Point topLeft = new Point(info.rcCaret.Left, info.rcCaret.Top);
            ClientToScreen(info.hwndCaret, ref topLeft);
            return new Rectangle(topLeft.X, topLeft.Y,
                                 info.rcCaret.Right - info.rcCaret.Left, info.rcCaret.Bottom - info.rcCaret.Top);
        }
    }
}
