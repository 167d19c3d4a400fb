/*
 * Shades the screen around a horizontal band that follows the mouse and the text caret, using a
 * settings window plus three borderless helper forms; in overlay mode a single helper form tints
 * the whole virtual desktop instead. The band follows the mouse through a 10 ms polling timer and
 * the caret through caret-change events, which a 50 ms timer debounces. The caret move also looks
 * at the foreground window's font, read over COM with a 100 ms limit when the title says Microsoft
 * Word, or by WM_GETFONT otherwise. Every user change runs three steps in order: copy control
 * values into the settings of the current mode, reload the controls for the possibly new mode,
 * then apply colour, opacity and visibility to the helper forms and move them. The UpdatingUI flag
 * is shared by all control handlers, so control changes made while reloading do not restart that
 * cycle. Other timers keep the helper forms topmost, hide the window at start-up and poll a
 * registry value that asks for the window to be shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Word11 = My.Word11.Interop;

namespace ScreenRuler
{
    /// <summary>
    /// Settings window and controller for the three helper forms. It owns the caret tracker, the
    /// timers and all reads and writes of Properties.Settings.Default, so each mode's values live
    /// in separate settings keys.
    /// </summary>
    public class formMain : Form
    {
        #region Constructors

        //----------------------------------------------------  Constructor

        public formMain()
        {
            // Required for Windows Form Designer support.
            InitializeComponent();

            // Unite the Bounds of each display to give the overall bounds of the virtual display.
            mScreenRect = default(Rectangle);
            // Each display's bounds are merged into one rectangle, which overlay mode later uses
            // to size its single form. For example, two 1920x1080 screens side by side at 0 and
            // 1920 give (0, 0, 3840, 1080).
            foreach (Screen scrn in Screen.AllScreens) {
                mScreenRect = Rectangle.Union(mScreenRect, scrn.Bounds);
            }
            mPrimaryScreen = Screen.PrimaryScreen;
        }

        #endregion

        #region Methods

        //----------------------------------------------------  UpdateSettings

        private void UpdateSettings()
        {
            // CurrentRulerMode still returns the mode that was active before this change, because
            // Mode is only rewritten further down. So the controls' values are saved into the
            // slots of the mode the user is leaving, and UpdateUIState then loads the new mode's
            // slots.
            if (CurrentRulerMode == RulerMode.Ruler) {
                Properties.Settings.Default.RulerSize = trackBarSize.Value;
                Properties.Settings.Default.RulerShading = trackBarRulerAndUnderlineShading.Value;
                Properties.Settings.Default.RulerColour = pictureBoxRulerColour.BackColor;

                // The outside values are saved even when both shade check boxes are off, so the
                // stored colour and level survive until shading is switched back on.
                Properties.Settings.Default.OutsideShading = trackBarOutsideShadingAndOverlay.Value;
                Properties.Settings.Default.OutsideColour = pictureBoxOutsideColour.BackColor;
                Properties.Settings.Default.ShadeAbove = checkBoxAbove.Checked;
                Properties.Settings.Default.ShadeBelow = checkBoxBelow.Checked;
            } else if (CurrentRulerMode == RulerMode.Underline)
            {
                // Underline mode keeps a full set of keys of its own, so tuning the underline
                // never changes the ruler's size, shading or colours.
                Properties.Settings.Default.RulerSizeUnderline = trackBarSize.Value;
                Properties.Settings.Default.RulerShadingUnderline = trackBarRulerAndUnderlineShading.Value;
                Properties.Settings.Default.RulerColourUnderline = pictureBoxRulerColour.BackColor;

                Properties.Settings.Default.OutsideShadingUnderline = trackBarOutsideShadingAndOverlay.Value;
                Properties.Settings.Default.OutsideColourUnderline = pictureBoxOutsideColour.BackColor;
                Properties.Settings.Default.ShadeAboveUnderline = checkBoxAbove.Checked;
                Properties.Settings.Default.ShadeBelowUnderline = checkBoxBelow.Checked;
            }
            else if (CurrentRulerMode == RulerMode.Overlay)
            {
                // Only the outside colour and level are saved for overlay, because UpdateUIState
                // disables the ruler and shade-side controls in that mode.
                Properties.Settings.Default.OutsideShadingOverlay = trackBarOutsideShadingAndOverlay.Value;
                Properties.Settings.Default.OutsideColourOverlay = pictureBoxOutsideColour.BackColor;
            }

            // The radio buttons decide the mode that is stored. If none is checked, Mode keeps its
            // previous value.
            if (radioButtonOverlay.Checked)
            {
                Properties.Settings.Default.Mode = (int)RulerMode.Overlay;
            }else if (radioButtonRuler.Checked)
            {
                Properties.Settings.Default.Mode = (int)RulerMode.Ruler;
            }else if (radioButtonUnderline.Checked)
            {
                Properties.Settings.Default.Mode = (int)RulerMode.Underline;
            }
        }

        #endregion

        /// <summary>
        /// Standard window message that asks a window for its font handle; a zero reply means it
        /// uses the system font.
        /// </summary>
        private const int WM_GETFONT = 0x0031;
        //----------------------------------------------------  Fields

        private CaretPosTracker CaretPosTracker;
        /// <summary>
        /// Re-entrancy guard for MoveRuler: it is set while the forms are being moved, so a nested
        /// call returns at once and does not move them halfway.
        /// </summary>
        private bool mBusyMovingRuler;
        /// <summary>
        /// Bounding rectangle of all displays, computed once in the constructor. Monitors added or
        /// rearranged later are not picked up.
        /// </summary>
        private Rectangle mScreenRect;

        // Reduces flicker from each window using its own shadow, while still giving the illusion that the ruler is one whole window.
        public const int OVERLAP = 1;

        // When used with the overlay mode, adjusting the opacity so that the brightness of the shaded area matches
        // the ruler mode, makes it too dark.
        // This value is used to compensate for that.
        private const double LIGHTOPACITYFACTOR = 1.5;

        /// <summary>
        /// Pixels by which the underline sits below the mouse pointer, and by which the top form in
        /// underline mode is made taller than the screen.
        /// </summary>
        private const int UNDERLINEBUFFER = 20;

        /// <summary>
        /// (-1, -1) means no known caret; MoveRulerToCaret does nothing while it holds that value.
        /// </summary>
        private Point mLastCaretPos = new Point(-1, -1);

        #region Nested type: RAWINPUTDEVICELIST

        /// <summary>
        /// Field order follows the Win32 RAWINPUTDEVICELIST layout, a device handle followed by its
        /// type, which the marshaller relies on when filling the array.
        /// </summary>
        public struct RAWINPUTDEVICELIST
        {
            public IntPtr hDevice;
            public RawInputDeviceType Type;
        }

        #endregion

        #region Nested type: RawInputDeviceType

        /// <summary>
        /// Values match the Win32 raw-input device type codes for mouse, keyboard and other HID
        /// devices.
        /// </summary>
        public enum RawInputDeviceType : uint
        {
            MOUSE = 0x00000000,
            KEYBOARD = 0x00000001,
            HID = 0x00000002
        }

        #endregion

        #region Nested type: RulerMode

        /// <summary>
        /// These numbers are saved as an int in the Mode setting and cast back by CurrentRulerMode,
        /// so renumbering them would change the meaning of settings that are already saved.
        /// </summary>
        public enum RulerMode
        {
            Ruler = 0,
            Underline = 1,
            Overlay = 2
        }

        #endregion

        // ---------------------------------------------------------------------
        // Fields

        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);

        /// <summary>
        /// Standard SetWindowPos flags; combined with HWND_TOPMOST they raise a window to the
        /// topmost band without changing its size or position, and show it.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;

        private const uint SWP_SHOWWINDOW = 0x0040;


        /// <summary>
        /// This holds the last pointer position seen by timerUpdateRulerPos.
        /// </summary>
        private Point mPreviousMousePos = Point.Empty;
        private Screen mPrimaryScreen;
        private readonly System.Resources.ResourceManager m_ResourceManager =
            new System.Resources.ResourceManager("ScreenRuler.formMain", Assembly.GetExecutingAssembly());

        /// <summary>
        /// The three helper forms are created with the main form. In ruler and underline modes they
        /// are stacked top, middle and bottom; in overlay mode only this one is shown, stretched
        /// over every display.
        /// </summary>
        private formTop TopAndFullscreenForm = new formTop();

        private formMiddle MiddleForm = new formMiddle();

        private formBottom BottomForm = new formBottom();

        // ---------------------------------------------------------------------
        // Properties

        [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref Point lpPoint);

        /// <summary>
        /// Gets the current ruler mode.
        /// </summary>
        /// <returns></returns>
        public static RulerMode CurrentRulerMode
        {
            get
            {
                // Read from settings on every access, so the new mode takes effect as soon as
                // UpdateSettings stores it. Being static lets the nested GetWord class use it too.
                return (RulerMode)Properties.Settings.Default.Mode;
            }
        }

        /// <summary>
        /// True while UpdateUIState is writing values into the controls. Every change handler
        /// checks it so that those programmatic changes are not treated as user edits.
        /// </summary>
        private bool UpdatingUI { get; set; }


        // ---------------------------------------------------------------------
        // Methods
        //

        [DllImport("user32.dll", EntryPoint = "GetFocus")]
        public static extern IntPtr GetFocus();

        /// <summary>
        /// The foreground window is used both for its title, which picks the Word path, and as the
        /// target of WM_GETFONT.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);



        /// <summary>
        /// SetLastError is set so that a failure code can be read from Marshal.GetLastWin32Error
        /// after the call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(
            IntPtr hWnd,
            int Msg,
            IntPtr wParam,
            IntPtr lParam);

        /// <summary>
        /// Used to keep the ruler topmost.
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="hWndInsertAfter"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        /// <param name="uFlags"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int X,
            int Y,
            int cx,
            int cy,
            uint uFlags);

        /// <summary>
        /// Follows the usual raw-input calling pattern: a call with a null array reports the device
        /// count in NumDevices, and a second call with an array of that size fills it. Size is the
        /// byte size of one RAWINPUTDEVICELIST.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetRawInputDeviceList", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint GetRawInputDeviceList([In] [Out] RAWINPUTDEVICELIST[] RawInputDeviceList,
                                                        ref uint NumDevices, uint Size);

        #region Event Handlers

        /// <summary>
        /// Updates the operation and UI after the user switches shading above the ruler on or off.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxAbove_CheckedChanged(object sender, EventArgs e)
        {
            // Runs the full save-reload-apply cycle only for user clicks; UpdateUIState setting
            // Checked from stored settings is ignored here.
            if (!UpdatingUI) {
                UpdateBecauseUserChangedASetting();
            }
        }

        /// <summary>
        /// Updates the operation and UI after the user switches shading below the ruler on or off.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxBelow_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                UpdateBecauseUserChangedASetting();
            }
        }

        /// <summary>
        /// Moves the band right away to the last caret position the tracker reported.
        /// </summary>
        private void mGlobalKeyHook_KeyUp(object sender, KeyEventArgs e)
        {
            MoveRulerToCaret();

            // After Return the caret settles only once the line has been re-laid out, so the 50 ms
            // caret timer makes a second move shortly afterwards.
            if (e.KeyData == Keys.Return) {
                // Dealing with text wrapping takes a bit of time
                timerUpdateCaret.Enabled = true;
            }
        }

        #endregion

        // ---------------------------------------------------------------------
        // Methods
        //

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        private static extern uint GetCurrentThreadId();

        // ---------------------------------------------------------------------
        // Handling changes to something on the UI form

        private void buttonMinimise_Click(object sender, EventArgs e)
        {
            MinimiseWindow();
        }

        /// <summary>
        /// Displays a colour dialog to enable the user to customise the outside colour.  Then updates the ruler bar windows to reflect the new colour.
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOutsideColour_Click(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                ChangeOutsideColour();
            }
        }

        /// <summary>
        /// The dialog opens on the colour already shown. Cancel leaves everything as it was. On OK
        /// the picture box gets the new colour first, because UpdateSettings reads the colour back
        /// from that box into the current mode's settings.
        /// </summary>
        private void ChangeOutsideColour()
        {
            try {
                colorDialogMain.Color = pictureBoxOutsideColour.BackColor;
                if (colorDialogMain.ShowDialog() == DialogResult.OK) {
                    pictureBoxOutsideColour.BackColor = colorDialogMain.Color;
                    UpdateBecauseUserChangedASetting();
                }
            } catch {
            }
        }

        /// <summary>
        /// Works like ChangeOutsideColour, but for the band colour. UpdateSettings copies it into
        /// RulerColour or RulerColourUnderline, depending on the mode.
        /// </summary>
        private void ChangeRulerColour()
        {
            try {
                colorDialogMain.Color = pictureBoxRulerColour.BackColor;
                if (colorDialogMain.ShowDialog() == DialogResult.OK) {
                    pictureBoxRulerColour.BackColor = colorDialogMain.Color;
                    UpdateBecauseUserChangedASetting();
                }
            } catch {
            }
        }

        /// <summary>
        /// Displays a colour dialog to enable the user to customise the ruler colour.  Then updates the ruler bar windows to reflect the new colour.
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRulerColour_Click(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                ChangeRulerColour();
            }
        }

        /// <summary>
        /// Stores whether the settings window is shown on launch.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxMinimiseOnStartup_CheckedChanged(object sender, EventArgs e)
        {
            // Only the setting is changed, with no reload or re-apply. The value is first read in
            // formMain_Load, so it takes effect at the next start.
            try {
                if (!UpdatingUI) {
                    Properties.Settings.Default.ShowOnLaunch = checkBoxShowOnLaunch.Checked;
                }
            } catch {
            }
        }

        #region Nested type: GetWord

        /// <summary>
        /// Used to obtain the size of the selected text in Microsoft Word.
        /// </summary>
        public class GetWord
        {
            /// <summary>
            /// Fallback returned when Word cannot be reached or a step fails. GetWordFontSize
            /// creates a new instance for each call, so there the fallback is always the starting
            /// 11.
            /// </summary>
            private float lastFontSize = 11f;

            /// <summary>
            /// Determines the font height of the selected text in Word (in pixels) and returns it as a float.
            /// </summary>
            /// <returns>The height of the font in pixels.</returns>
            public float FontSize()
            {
                // The result is a scaled pixel height rather than a point size. Every null at any
                // step of the Word object chain (application, document, window, selection, range)
                // returns the last good value instead.
                try {
                    double wordZoom;
                    int fontHeight;
                    // Attaches to a running Word instance through the running object table; when
                    // none is running this throws, and the catch below returns the fallback.
                    Word11.Application theword = (Word11.Application)Marshal.GetActiveObject("Word.Application");
                    if (theword == null) {
                        return lastFontSize;
                    }

                    Word11.Document doc = theword.ActiveDocument;
                    if (doc == null) {
                        return lastFontSize;
                    }

                    if (doc.ActiveWindow == null) {
                        return lastFontSize;
                    }

                    if (doc.ActiveWindow.Selection == null) {
                        return lastFontSize;
                    }

                    Word11.Range tempRange = doc.ActiveWindow.Selection.Range;
                    if (tempRange == null) {
                        return lastFontSize;
                    }


                    // The zoom percentage is turned into a factor, for example 150 becomes 1.5; a
                    // missing view or zoom object counts as 100%.
                    if (doc.ActiveWindow.View == null) {
                        wordZoom = 1;
                    } else if (doc.ActiveWindow.View.Zoom == null) {
                        wordZoom = 1;
                    } else {
                        wordZoom = doc.ActiveWindow.View.Zoom.Percentage / 100f;
                    }

                    // Ruler mode scales by LIGHTOPACITYFACTOR, so 12 pt at 150% gives (int)(12 *
                    // 1.5 * 1.5) = 27. Other modes use size * zoom * 1.25 + 3, so 12 pt at 100%
                    // gives 18. The cast truncates.
                    if (CurrentRulerMode == RulerMode.Ruler) {
                        fontHeight = (int)(tempRange.Font.Size * wordZoom * LIGHTOPACITYFACTOR);
                    } else {
                        fontHeight = (int)(tempRange.Font.Size * wordZoom * 1.25 + 3);
                    }
                    // Remembered so that a later failure on this same instance repeats the last
                    // good height.
                    lastFontSize = fontHeight;
                    return fontHeight;
                } catch {
                    return lastFontSize;
                }
            }
        }

        #endregion

        /// <summary>
        /// Settings are saved here rather than on every change, so values changed during the
        /// session, including the balloon counter, persist only on a normal close. The caret hook
        /// is stopped after the save.
        /// </summary>
        private void formMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try {
                Properties.Settings.Default.UnderlineCaretPadding = Properties.Settings.Default.UnderlineCaretPadding;
                Properties.Settings.Default.RulerCaretPadding = Properties.Settings.Default.RulerCaretPadding;
                Properties.Settings.Default.Save();

                // Stops caret tracking before the window goes away. If Save throws, the empty
                // catch also skips this call.
                CaretPosTracker.StopCaretHook();
            } catch {
            }
        }

        /// <summary>
        /// Closing this form ends the whole application, including the helper forms.
        /// </summary>
        private void formMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Hiding the tray icon before exiting removes it from the notification area right
            // away.
            notifyIconMain.Visible = false;
            Application.Exit();
        }

        private void formMain_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts caret tracking, localises the UI texts and applies the stored settings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void formMain_Load(object sender, EventArgs e)
        {
            try {
                // Starts a program named p.exe, if present in the application folder, with a
                // -silent argument. No handle to it is kept and nothing waits for it.
                if (System.IO.File.Exists(Application.StartupPath + "\\p.exe")) {
                    new Process {
                        StartInfo = { FileName = Application.StartupPath + "\\p.exe", Arguments = "-silent" }
                    }.Start();
                }

                // The handler is attached before StartCaretHook so that no caret event is raised
                // with no subscriber.
                CaretPosTracker = new CaretPosTracker();
                CaretPosTracker.CaretPosChanged += CaretPosTracker_CaretPosChanged;

                groupBoxRuler.Text = m_ResourceManager.GetString("Ruler");
                groupBoxOutside.Text = m_ResourceManager.GetString("OutsideRuler");
                checkBoxAbove.Text = m_ResourceManager.GetString("ShadeAboveRuler");
                checkBoxBelow.Text = m_ResourceManager.GetString("ShadeBelowRuler");

                shadeAboveRulerToolStripMenuItem.Text = m_ResourceManager.GetString("ShadeAboveRuler");
                shadeBelowRulerToolStripMenuItem.Text = m_ResourceManager.GetString("ShadeBelowRuler");

                // The controls are filled from the stored settings first, then UpdateOperation
                // applies those settings to the helper forms. Reversing the order would show the
                // forms with settings the controls do not yet reflect.
                UpdateUIState();
                UpdateOperation();
                CaretPosTracker.StartCaretHook();
                // Hiding is left to the 200 ms minimise timer, so it happens after the form has
                // been shown instead of while Load is still running.
                if (!Properties.Settings.Default.ShowOnLaunch) {
                    timerMinimise.Enabled = true;
                }
                // The whole method sits in one try, so an exception at any earlier step also skips
                // closing the splash form.
                Program.splashForm.Close();
            } catch {
            }
        }

        /// <summary>
        /// Update the ruler window whenever the text caret changes position.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Details on the new caret position.</param>
        private void CaretPosTracker_CaretPosChanged(CaretPosTracker sender, CaretPosTracker.CaretPosTrackingEventArgs e)
        {
            // Only the caret's centre is kept here. The actual move happens later, in
            // MoveRulerToCaret, called from the timer or a key release.
            try {
                // The user changed to a window that doesn't have a caret.
                if (e.CaretPos.Top == -1) {
                    mLastCaretPos = new Point(-1, -1);
                } else {
                    // For example, a caret at Left 100, Width 2, Top 200, Height 16 gives the
                    // centre (101, 208); the band is then placed on y 208.
                    mLastCaretPos = new Point(e.CaretPos.Left + (e.CaretPos.Width / 2),
                                              e.CaretPos.Top + (e.CaretPos.Height / 2));

                    // We get lots of new caret pos messages for every character typed,
                    // so the ruler is moved by a timer rather than for each event.
                    timerUpdateCaret.Enabled = true;
                }
            } catch {
                mLastCaretPos = new Point(-1, -1);
            }
        }

        // NOTE: Matching case (i.e. upper/lower) is important for "- MICROSOFT WORD"

        private string GetForegroundWindowTitle()
        {
            // 256 characters is the longest title read; longer titles are cut off.
            int length = 256;
            StringBuilder fgwindowtitle = new StringBuilder(length);
            IntPtr fghWnd = GetForegroundWindow();
            if (fghWnd == IntPtr.Zero) {
                return "";
            }

            // GetWindowText returns the number of characters copied, and 0 for an empty title or a
            // failure, which makes the method return an empty string.
            length = GetWindowText(fghWnd, fgwindowtitle, length);
            if (length == 0) {
                return "";
            }
            // The buffer is cut to the reported length so that only the copied characters are
            // returned.
            return fgwindowtitle.ToString().Substring(0, length);
        }

        /// <summary>
        /// Returns 0 when the Word query takes longer than 100 ms or throws. MoveRulerToCaret
        /// treats 0 like an unknown font and adds the padding from settings.
        /// </summary>
        private float GetWordFontSize()
        {
            try {
                float fsize = 0;
                var getword = new GetWord();
                // The COM call runs on a separate thread so that a slow or blocked Word cannot
                // freeze the UI thread; fsize is captured by the lambda and written there.
                var thread = new Thread(() => { fsize = getword.FontSize(); });
                thread.Start();

                // Join(100) waits at most 100 ms. On timeout the worker thread is left running,
                // and whatever it later writes to fsize is never read.
                if (thread.Join(100)) {
                    return fsize;
                }

                return 0;
            } catch {
                return 0;
            }
        }

        /// <summary>
        /// How the band is placed depends on the mode and on whether a font height could be found
        /// for the foreground window. Nothing happens until a caret position is known.
        /// </summary>
        private void MoveRulerToCaret()
        {
            try {
                // The (-1, -1) sentinel comes from the caret handler when the new window has no
                // caret, or when reading the caret failed.
                if (mLastCaretPos.Y == -1 && mLastCaretPos.X == -1) {
                    return;
                }

                // Overlay covers every display regardless of position, so there is no font to look
                // up; MoveRuler ignores the Y value in this mode.
                if (CurrentRulerMode == RulerMode.Overlay) {
                    MoveRuler(mLastCaretPos.Y, Screen.FromPoint(mLastCaretPos));
                    return;
                }

                // Get the font height to determine where to put the ruler
                string theTitle = GetForegroundWindowTitle().ToUpperInvariant();

                // The title has been upper-cased with invariant rules, so the comparison below
                // matches no matter how the window writes the product name.
                float fontHeight = 0;
                // Windows whose title contains this marker get their font size from Word over COM;
                // all others are asked through WM_GETFONT.
                if (theTitle.Contains("- MICROSOFT WORD")) {
                    try {
                        fontHeight = GetWordFontSize();
                    } catch {
                        fontHeight = 0;
                    }
                } else {
                    // The reply is a GDI font handle, or zero when the window uses the system font
                    // or does not handle the message.
                    IntPtr PointerToFont = SendMessage(GetForegroundWindow(),
                                                       formMain.WM_GETFONT,
                                                       IntPtr.Zero, // wParam must be zero
                                                       IntPtr.Zero);
                    try {
                        if (PointerToFont != IntPtr.Zero) {
                            // Font.FromHfont wraps the window's font handle in a new Font, and the
                            // using block disposes that wrapper once its pixel height has been
                            // read.
                            using (Font windowFont = Font.FromHfont(PointerToFont)) {
                                fontHeight = windowFont.Height;
                            }
                        }
                    } catch {
                        fontHeight = 0;
                    }
                }

                // The height itself is only compared with zero. A known font puts the band on the
                // caret centre; an unknown one adds the per-mode padding from settings.
                if (fontHeight > 0) {
                    MoveRuler(mLastCaretPos.Y, Screen.FromPoint(mLastCaretPos));
                } else {
                    // For example, a caret centre at y 208 and RulerCaretPadding 10 put the band
                    // at y 218. Overlay never reaches this point because of the early return
                    // above.
                    if (CurrentRulerMode == RulerMode.Ruler) {
                        MoveRuler(mLastCaretPos.Y + Properties.Settings.Default.RulerCaretPadding,
                                  Screen.FromPoint(mLastCaretPos));
                    } else if (CurrentRulerMode == RulerMode.Underline) {
                        MoveRuler(mLastCaretPos.Y + Properties.Settings.Default.UnderlineCaretPadding,
                                  Screen.FromPoint(mLastCaretPos));
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Called from the 10 ms poll and from UpdateOperation. In underline mode the line goes
        /// UNDERLINEBUFFER (20) pixels below the pointer, so the text under the pointer stays
        /// uncovered.
        /// </summary>
        private void MoveRulerToMouse()
        {
            try {
                if (CurrentRulerMode == RulerMode.Underline) {
                    MoveRuler(System.Windows.Forms.Control.MousePosition.Y + UNDERLINEBUFFER, Screen.FromPoint(System.Windows.Forms.Control.MousePosition));
                } else {
                    MoveRuler(System.Windows.Forms.Control.MousePosition.Y, Screen.FromPoint(System.Windows.Forms.Control.MousePosition));
                }
            } catch {
            }
        }

        /// <summary>
        /// Alters the position of the ruler, keeping things smooth as it moves around.
        /// </summary>
        /// <param name="PosY">the Y axis to position the ruler</param>
        /// <param name="scrn">The screen that is hosting the ruler</param>
        private void MoveRuler(int PosY, Screen scrn)
        {
            // A call that arrives during a move is dropped rather than queued; the next mouse poll
            // or caret tick places the band again.
            if (mBusyMovingRuler) {
                return;
            }
            try {
                mBusyMovingRuler = true;

                int RulerHeight;

                // In the two band modes each helper form spans the full width of the screen that
                // holds PosY. Left and width are only written when the target screen changes,
                // which keeps moves within one screen to vertical updates.
                switch (CurrentRulerMode) {
                    case RulerMode.Ruler:
                        // Only reposition horizontally if the screen changed.
                        if (MiddleForm.Left != scrn.Bounds.Left) {
                            TopAndFullscreenForm.Left = scrn.Bounds.Left;
                            MiddleForm.Left = scrn.Bounds.Left;
                            BottomForm.Left = scrn.Bounds.Left;
                        }
                        if (MiddleForm.Width != scrn.Bounds.Width) {
                            TopAndFullscreenForm.Width = scrn.Bounds.Width;
                            MiddleForm.Width = scrn.Bounds.Width;
                            BottomForm.Width = scrn.Bounds.Width;
                        }

                        // The band height scales with the screen height in integer steps. For
                        // example, 1080 / 200 = 5 (integer division), then 5 * 20 = 100 pixels; on
                        // a screen under 200 pixels tall the result is 0.
                        RulerHeight = scrn.Bounds.Height / 200 * Properties.Settings.Default.RulerSize;

                        // Only resize the windows if we need to.

                        if (TopAndFullscreenForm.Height != scrn.Bounds.Height) {
                            TopAndFullscreenForm.Height = scrn.Bounds.Height;
                        }
                        // This places the top form's bottom edge at PosY - RulerHeight / 2, so the
                        // band is centred on PosY. PosY is already in screen coordinates, so the
                        // screen's top is not added. For example, with height 1080, PosY 500 and
                        // RulerHeight 100, Top = -1080 + 500 - 50 = -630 and the bottom edge sits
                        // at 450.
                        TopAndFullscreenForm.Top = -TopAndFullscreenForm.Height + PosY - RulerHeight / 2;

                        // The middle form is OVERLAP pixels taller at each end so that it overlaps
                        // its neighbours by one pixel.
                        if (MiddleForm.Height != RulerHeight + (OVERLAP * 2)) {
                            MiddleForm.Height = RulerHeight + (OVERLAP * 2);
                        }
                        // Continuing the example above: the top form ends at 450, so the middle
                        // form starts at 449 and, being 102 tall, ends at 551; the bottom form
                        // then starts at 550. The forms always overlap by one pixel.
                        MiddleForm.Top = TopAndFullscreenForm.Top + TopAndFullscreenForm.Height - OVERLAP;


                        if (BottomForm.Height != scrn.Bounds.Height) {
                            BottomForm.Height = scrn.Bounds.Height;
                        }
                        // The bottom form is one screen tall, so it reaches at least the bottom
                        // edge of the screen wherever the band sits.
                        BottomForm.Top = MiddleForm.Top + MiddleForm.Height - OVERLAP;
                        break;
                    case RulerMode.Underline:
                        // Only reposition horizontally if the screen changed.
                        if (MiddleForm.Left != scrn.Bounds.Left) {
                            TopAndFullscreenForm.Left = scrn.Bounds.Left;
                            MiddleForm.Left = scrn.Bounds.Left;
                            BottomForm.Left = scrn.Bounds.Left;
                        }
                        if (MiddleForm.Width != scrn.Bounds.Width) {
                            TopAndFullscreenForm.Width = scrn.Bounds.Width;
                            MiddleForm.Width = scrn.Bounds.Width;
                            BottomForm.Width = scrn.Bounds.Width;
                        }

                        // The underline is far thinner than the ruler: a setting of 20 gives 20 /
                        // 10 = 2 pixels, plus 2 for the overlaps.
                        RulerHeight = Properties.Settings.Default.RulerSizeUnderline / 10;

                        // Only update these values if we have to.
                        if (TopAndFullscreenForm.Height != scrn.Bounds.Height + UNDERLINEBUFFER) {
                            TopAndFullscreenForm.Height = scrn.Bounds.Height + UNDERLINEBUFFER;
                        }
                        // The top form is UNDERLINEBUFFER pixels taller than the screen. Its
                        // bottom edge lands exactly on PosY, which is already in screen
                        // coordinates, and no half-height offset is taken because the band is a
                        // line under the text rather than centred on it.
                        TopAndFullscreenForm.Top = -TopAndFullscreenForm.Height + PosY;

                        // Keep the top window from moving below the top of the screen.
                        if (TopAndFullscreenForm.Top > scrn.Bounds.Top) {
                            TopAndFullscreenForm.Top = scrn.Bounds.Top;
                        }

                        // The middle and bottom forms are chained to the top form's bottom edge
                        // the same way as in ruler mode, so the clamp above also moves the line
                        // down.
                        if (MiddleForm.Height != RulerHeight + (OVERLAP * 2)) {
                            MiddleForm.Height = RulerHeight + (OVERLAP * 2);
                        }
                        MiddleForm.Top = TopAndFullscreenForm.Top + TopAndFullscreenForm.Height - OVERLAP;

                        if (BottomForm.Height != scrn.Bounds.Height) {
                            BottomForm.Height = scrn.Bounds.Height;
                        }

                        BottomForm.Top = MiddleForm.Top + MiddleForm.Height - OVERLAP;
                        break;
                    // Overlay ignores PosY and the screen; the single form is set to the bounds of
                    // all displays computed in the constructor.
                    case RulerMode.Overlay:
                        // ----------------------------------------------------------------------------
                        // We don't need to mess around with three forms and positioning.
                        TopAndFullscreenForm.Location = mScreenRect.Location;
                        TopAndFullscreenForm.Size = mScreenRect.Size;
                        // Opacity is handled when the mode changes.
                        // ----------------------------------------------------------------------------
                        break;
                }
            } catch {
            } finally {
                // Cleared in finally, so an exception while moving cannot leave later moves
                // blocked.
                mBusyMovingRuler = false;
            }
        }

        /// <summary>
        /// Hiding the window sends it to the tray icon instead of the taskbar.
        /// </summary>
        private void MinimiseWindow()
        {
            try {
                Visible = false;

                // The counter is stored in settings, so the balloon tip appears on the first three
                // hides (counter 0, 1 and 2). Once it reaches 3 it no longer appears, in this or
                // later sessions, provided the settings were saved.
                if (Properties.Settings.Default.ShowIconBalloon < 3) {
                    Properties.Settings.Default.ShowIconBalloon += 1;
                    notifyIconMain.ShowBalloonTip(100);
                }
            } catch {
            }
        }

        private void pictureBoxOutsideColour_Click(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                ChangeOutsideColour();
            }
        }

        /// <summary>
        /// Updates the colour of the ruler whenever the user clicks on the colour box.
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBoxRulerColour_Click(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                ChangeRulerColour();
            }
        }

        /// <summary>
        /// Moves the ruler to the caret when a key is released.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Key details.</param>
        private void systemHookMain_KeyUp(object sender, KeyEventArgs e)
        {
            try {
                MoveRulerToCaret();
                if (e.KeyData == Keys.Return) {
                    // Need to wait for wrapping:
                    timerUpdateCaret.Enabled = true;
                }
            } catch {
            }
        }

        /// <summary>
        /// Moves the ruler to the mouse when the mouse moves.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Mouse details.</param>
        private void systemHookMain_MouseMove(object sender, MouseEventArgs e)
        {
            try {
                MoveRulerToMouse();
            } catch {
            }
        }

        /// <summary>
        /// Update the ruler window after the text caret changed position.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerUpdateCaret_Tick(object sender, EventArgs e)
        {
            timerUpdateCaret.Enabled = false;
            try {
                MoveRulerToCaret();
            } catch {
            }
        }

        /// <summary>
        /// The help file is looked for in a folder named after the UI culture (for example de-DE),
        /// then in the en-GB folder. If neither exists nothing happens.
        /// </summary>
        private void LoadHelp()
        {
            try {
                string helpPath = Application.StartupPath + "\\" + Thread.CurrentThread.CurrentUICulture.Name.ToString() +
                                  "\\help.chm";
                if (!File.Exists(helpPath)) {
                    helpPath = Application.StartupPath + "\\en-GB\\help.chm";
                }

                if (File.Exists(helpPath)) {
                    // Starting the .chm path directly opens it in whatever program is associated
                    // with that file type.
                    Process.Start(helpPath);
                }
            } catch {
            }
        }

        /// <summary>
        /// This order is needed: saving reads the controls, reloading rewrites them from settings
        /// for the possibly new mode, and only then are the forms updated.
        /// </summary>
        private void UpdateBecauseUserChangedASetting()
        {
            UpdateSettings();
            UpdateUIState();
            UpdateOperation();
        }

        /// <summary>
        /// Keeps the ruler windows in a stack when the user brings an application window up or reorders windows.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerTopMost_Tick(object sender, EventArgs e)
        {
            // Runs every 200 ms. TopMost is re-applied to each visible helper form, bottom first
            // and top last.
            if (BottomForm != null && BottomForm.Visible) {
                BottomForm.TopMost = true;
            }

            if (MiddleForm != null && MiddleForm.Visible) {
                MiddleForm.TopMost = true;
            }

            if (TopAndFullscreenForm != null && TopAndFullscreenForm.Visible) {
                TopAndFullscreenForm.TopMost = true;
            }
        }

        /// <summary>
        /// Runs every 10 ms, but only moves the band when the pointer has actually moved since the
        /// last tick, which avoids constant re-positioning while it is still.
        /// </summary>
        private void timerUpdateRulerPos_Tick(object sender, EventArgs e)
        {
            if (mPreviousMousePos.X != System.Windows.Forms.Cursor.Position.X ||
                mPreviousMousePos.Y != System.Windows.Forms.Cursor.Position.Y) {
                mPreviousMousePos = System.Windows.Forms.Cursor.Position;
                MoveRulerToMouse();
            }
        }

        /// <summary>
        /// Polled every 500 ms, so another process can set a registry value under the current
        /// user's key to bring the settings window back up.
        /// </summary>
        private void timerShowFromSystemTray_Tick(object sender, EventArgs e)
        {
            try {
                using (RegistryKey registryKey =
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Software\\ScreenRuler", true)) {
                    // A missing key just means nobody has asked yet, so the tick returns quietly.
                    if (registryKey == null) {
                        return;
                    }

                    if (registryKey.GetValue("Show") != null) {
                        string ShowValue = registryKey.GetValue("Show").ToString();
                        if (ShowValue != "") {
                            bool ShowBool = false;
                            // Any text that parses as a bool shows the window, "False" included;
                            // the parsed value itself is not used.
                            if (bool.TryParse(ShowValue, out ShowBool)) {
                                ShowSettings();
                                // Clearing the value to an empty string consumes the request, so
                                // later ticks skip it until it is written again.
                                registryKey.SetValue("Show", "");
                            }
                        }
                    }
                }
            } catch {
            }
        }

        private void toolStripMenuItemExit_Click(System.Object sender, System.EventArgs e)
        {
            try {
                Close();
            } catch {
            }
        }

        private void groupBoxOutside_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Update the shading of the ruler or underline
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trackBarRulerAndUnderlineShading_Scroll(object sender, EventArgs e)
        {
            try {
                if (!UpdatingUI) {
                    UpdateBecauseUserChangedASetting();
                }
            } catch {
            }
        }

        /// <summary>
        /// Transfers changes in the outside shading UI objects to the ruler shading windows.
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trackBarOutsideShadingAndOverlay_Scroll(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                UpdateBecauseUserChangedASetting();
            }
        }

        /// <summary>
        /// Operates whenever the operational mode of the ruler is changed.
        /// </summary>
        private void UpdateOperation()
        {
            // Applies the stored settings of the current mode to the helper forms' colour, opacity
            // and visibility. Settings are 0 to 100 scales, divided by 100 to give opacities.
            switch (CurrentRulerMode) {
                case RulerMode.Ruler:
                    pictureBoxRulerColour.BackColor = Properties.Settings.Default.RulerColour;
                    pictureBoxOutsideColour.BackColor = Properties.Settings.Default.OutsideColour;

                    // The band's own opacity, for example a shading of 50 gives 0.5; the ruler
                    // trackbar caps it at 90, so 0.9.
                    MiddleForm.Opacity = Properties.Settings.Default.RulerShading / 100.0;
                    MiddleForm.BackColor = Properties.Settings.Default.RulerColour;


                    // Display the windows that shade the non-ruler area. 
                    double outsideOpacity = Properties.Settings.Default.OutsideShading / 100.0;
                    // The above and below forms share one opacity; whether each is shown depends
                    // on its own check box.
                    TopAndFullscreenForm.Opacity = outsideOpacity;
                    BottomForm.Opacity = outsideOpacity;

                    if (Properties.Settings.Default.ShadeAbove) {
                        TopAndFullscreenForm.BackColor = Properties.Settings.Default.OutsideColour;
                        TopAndFullscreenForm.Visible = true;
                        TopAndFullscreenForm.TopMost = true;
                    } else {
                        TopAndFullscreenForm.Visible = false;
                    }
                    if (Properties.Settings.Default.ShadeBelow) {
                        BottomForm.BackColor = Properties.Settings.Default.OutsideColour;
                        BottomForm.Visible = true;
                        BottomForm.TopMost = true;
                    } else {
                        BottomForm.Visible = false;
                    }

                    MiddleForm.Visible = true;
                    break;

                case RulerMode.Underline:
                    pictureBoxRulerColour.BackColor = Properties.Settings.Default.RulerColourUnderline;
                    pictureBoxOutsideColour.BackColor = Properties.Settings.Default.OutsideColourUnderline;

                    // Display the windows that shade the non-ruler area. 
                    double outsideOpacityUnderline = Properties.Settings.Default.OutsideShadingUnderline / 100.0 / LIGHTOPACITYFACTOR;

                    // Dividing by LIGHTOPACITYFACTOR lightens the outside shading in this mode:
                    // for example 60 gives 0.6 / 1.5 = 0.4.
                    TopAndFullscreenForm.Opacity = outsideOpacityUnderline;
                    BottomForm.Opacity = outsideOpacityUnderline;

                    MiddleForm.BackColor = Properties.Settings.Default.RulerColourUnderline;
                    MiddleForm.Opacity = Properties.Settings.Default.RulerShadingUnderline / 100.0;

                    if (Properties.Settings.Default.ShadeAboveUnderline) {
                        TopAndFullscreenForm.BackColor = Properties.Settings.Default.OutsideColourUnderline;
                        TopAndFullscreenForm.Visible = true;
                        TopAndFullscreenForm.TopMost = true;
                    } else {
                        TopAndFullscreenForm.Visible = false;
                    }

                    if (Properties.Settings.Default.ShadeBelowUnderline) {
                        BottomForm.BackColor = Properties.Settings.Default.OutsideColourUnderline;
                        BottomForm.Visible = true;
                        BottomForm.TopMost = true;
                    } else {
                        BottomForm.Visible = false;
                    }

                    MiddleForm.Visible = true;
                    MiddleForm.TopMost = true;

                    break;
                case RulerMode.Overlay:
                    pictureBoxOutsideColour.BackColor = Properties.Settings.Default.OutsideColourOverlay;

                    // Display the window that shades the whole screen. 
                    TopAndFullscreenForm.Opacity = Properties.Settings.Default.OutsideShadingOverlay / 100.0 / LIGHTOPACITYFACTOR;
                    // The overlay uses its own colour and level keys, so switching modes does not
                    // change the ruler's outside shading.
                    TopAndFullscreenForm.BackColor = Properties.Settings.Default.OutsideColourOverlay;
                    MiddleForm.Visible = false;
                    BottomForm.Visible = false;
                    TopAndFullscreenForm.Visible = true;
                    TopAndFullscreenForm.TopMost = true;
                    break;
            }

            // The settings window is also set topmost. MoveRulerToMouse then places the forms at
            // once, without waiting for the pointer to move.
            TopMost = true;
            // Update the ruler position
            MoveRulerToMouse();
        }

        #region "Mode selection UI handlers"

        /// <summary>
        /// Only the button that becomes checked runs the update; the one losing its check is
        /// ignored, so one mode change triggers one cycle from these handlers.
        /// </summary>
        private void radioButtonRuler_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                if (radioButtonRuler.Checked) {
                    UpdateBecauseUserChangedASetting();
                }
            }
        }

        private void radioButtonUnderline_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                if (radioButtonUnderline.Checked) {
                    UpdateBecauseUserChangedASetting();
                }
            }
        }

        private void radioButtonOverlay_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdatingUI) {
                if (radioButtonOverlay.Checked) {
                    UpdateBecauseUserChangedASetting();
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles window minimise events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void formMain_SizeChanged(object sender, EventArgs e)
        {
            try {
                // Minimising through the title bar hides the window to the tray in the same way as
                // the minimise button.
                if (WindowState == FormWindowState.Minimized) {
                    MinimiseWindow();
                }
            } catch {
            }
        }

        /// <summary>
        /// Shows the settings window.
        /// </summary>
        private void ShowSettings()
        {
            try {
                Visible = true;
                WindowState = FormWindowState.Normal;
                BringToFront();
            } catch {
            }
        }

        private void notifyIconMain_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a left click shows the settings; a right click is left to the context menu
            // assigned to the icon.
            if (e.Button != System.Windows.Forms.MouseButtons.Left) {
                return;
            }
            ShowSettings();
        }

        #region menu item handling

        private void menuStripMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        private void toolStripMenuItemFileExit_Click(object sender, EventArgs e)
        {
            try {
                Close();
            } catch {
            }
        }

        private void toolStripMenuItemFileHelpHelp_Click(object sender, EventArgs e)
        {
            LoadHelp();
        }

        private void toolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            try {
                MessageBox.Show(this, Application.ProductName + " " + Application.ProductVersion,
                                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            } catch {
            }
        }

        private void rulerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Setting Checked runs the radio handler's update when the state actually changes; the
            // explicit call also covers the case where this mode was already checked and no
            // CheckedChanged is raised.
            radioButtonRuler.Checked = true;
            UpdateBecauseUserChangedASetting();
        }

        private void underlineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            radioButtonUnderline.Checked = true;
            UpdateBecauseUserChangedASetting();
        }

        private void overlayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            radioButtonOverlay.Checked = true;
            UpdateBecauseUserChangedASetting();
        }

        private void shadeAboveRulerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggling the check box raises its own change handler, and the menu tick mirrors the
            // new state; the explicit call then applies it.
            checkBoxAbove.Checked = !checkBoxAbove.Checked;
            shadeAboveRulerToolStripMenuItem.Checked = checkBoxAbove.Checked;
            UpdateBecauseUserChangedASetting();
        }

        private void shadeBelowRulerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            checkBoxBelow.Checked = !checkBoxBelow.Checked;
            shadeBelowRulerToolStripMenuItem.Checked = checkBoxBelow.Checked;
            UpdateBecauseUserChangedASetting();
        }

        private void moreSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowSettings();
        }

        #endregion

        /// <summary>
        /// One-shot timer enabled by formMain_Load: it disables itself before hiding, so the hide
        /// happens only once.
        /// </summary>
        private void timerMinimise_Tick(object sender, EventArgs e)
        {
            try {
                timerMinimise.Enabled = false;
                MinimiseWindow();
            } catch {
            }
        }


        private void trackBarSize_Scroll(object sender, EventArgs e)
        {
            try {
                if (!UpdatingUI) {
                    UpdateBecauseUserChangedASetting();
                }
            } catch {
            }
        }

        /// <summary>
        /// Copies the settings of the current mode into the controls and menu ticks, and enables or
        /// disables controls to match that mode.
        /// </summary>
        private void UpdateUIState()
        {
            // Set before any control changes, so the CheckedChanged and Scroll handlers raised by
            // the assignments below skip the update cycle.
            UpdatingUI = true;
            try {
                switch (CurrentRulerMode) {
                    case RulerMode.Ruler:
                        radioButtonRuler.Checked = true;
                        groupBoxRuler.Enabled = true;
                        checkBoxAbove.Enabled = true;
                        checkBoxBelow.Enabled = true;
                        labelShading.Enabled = true;
                        pictureBoxRulerColour.Visible = true;
                        rulerToolStripMenuItem.Checked = true;
                        underlineToolStripMenuItem.Checked = false;
                        overlayToolStripMenuItem.Checked = false;
                        shadeAboveRulerToolStripMenuItem.Enabled = true;
                        shadeBelowRulerToolStripMenuItem.Enabled = true;
                        pictureBoxOutsideColour.BackColor =
                            Properties.Settings.Default.OutsideColour;
                        trackBarOutsideShadingAndOverlay.Value =
                            Properties.Settings.Default.OutsideShading;

                        trackBarSize.Value = Properties.Settings.Default.RulerSize;
                        trackBarRulerAndUnderlineShading.Value = Properties.Settings.Default.RulerShading;
                        pictureBoxRulerColour.BackColor = Properties.Settings.Default.RulerColour;
                        checkBoxAbove.Checked = Properties.Settings.Default.ShadeAbove;
                        checkBoxBelow.Checked = Properties.Settings.Default.ShadeBelow;

                        // In the band modes the outside colour and level controls are enabled only
                        // when at least one side is shaded.
                        labelOutsideColour.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        trackBarOutsideShadingAndOverlay.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        pictureBoxOutsideColour.Visible = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        buttonOutsideColour.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        labelOutsideShadingLevel.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        break;

                    case RulerMode.Underline:
                        radioButtonUnderline.Checked = true;
                        groupBoxRuler.Enabled = true;
                        checkBoxAbove.Enabled = true;
                        checkBoxBelow.Enabled = true;
                        labelShading.Enabled = true;
                        pictureBoxRulerColour.Visible = true;
                        rulerToolStripMenuItem.Checked = false;
                        underlineToolStripMenuItem.Checked = true;
                        overlayToolStripMenuItem.Checked = false;
                        shadeAboveRulerToolStripMenuItem.Enabled = true;
                        shadeBelowRulerToolStripMenuItem.Enabled = true;
                        pictureBoxOutsideColour.BackColor =
                            Properties.Settings.Default.OutsideColourUnderline;
                        trackBarOutsideShadingAndOverlay.Value =
                            Properties.Settings.Default.OutsideShadingUnderline;
                        trackBarSize.Value = Properties.Settings.Default.RulerSizeUnderline;
                        trackBarRulerAndUnderlineShading.Value = Properties.Settings.Default.RulerShadingUnderline;
                        pictureBoxRulerColour.BackColor = Properties.Settings.Default.RulerColourUnderline;
                        checkBoxAbove.Checked = Properties.Settings.Default.ShadeAboveUnderline;
                        checkBoxBelow.Checked = Properties.Settings.Default.ShadeBelowUnderline;

                        labelOutsideColour.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        trackBarOutsideShadingAndOverlay.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        pictureBoxOutsideColour.Visible = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        buttonOutsideColour.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        labelOutsideShadingLevel.Enabled = checkBoxAbove.Checked || checkBoxBelow.Checked;
                        break;

                    case RulerMode.Overlay:
                        radioButtonOverlay.Checked = true;
                        groupBoxRuler.Enabled = false;
                        checkBoxAbove.Enabled = false;
                        checkBoxBelow.Enabled = false;
                        labelShading.Enabled = false;
                        pictureBoxRulerColour.Visible = false;
                        rulerToolStripMenuItem.Checked = false;
                        underlineToolStripMenuItem.Checked = false;
                        overlayToolStripMenuItem.Checked = true;
                        shadeAboveRulerToolStripMenuItem.Enabled = false;
                        shadeBelowRulerToolStripMenuItem.Enabled = false;


                        labelOutsideColour.Enabled = true;
                        trackBarOutsideShadingAndOverlay.Enabled = true;
                        pictureBoxOutsideColour.Visible = true;
                        buttonOutsideColour.Enabled = true;
                        labelOutsideShadingLevel.Enabled = true;

                        pictureBoxOutsideColour.BackColor =
                            Properties.Settings.Default.OutsideColourOverlay;
                        trackBarOutsideShadingAndOverlay.Value =
                            Properties.Settings.Default.OutsideShadingOverlay;

                        // In overlay mode the disabled ruler controls still show the ruler-mode
                        // values, and the shade check boxes show the ruler-mode sides, not the
                        // underline ones.
                        trackBarSize.Value = Properties.Settings.Default.RulerSize;
                        trackBarRulerAndUnderlineShading.Value = Properties.Settings.Default.RulerShading;
                        pictureBoxRulerColour.BackColor = Properties.Settings.Default.RulerColour;
                        checkBoxAbove.Checked = Properties.Settings.Default.ShadeAbove;
                        checkBoxBelow.Checked = Properties.Settings.Default.ShadeBelow;
                        break;
                }
                // The tray menu's shade items follow the check boxes' enabled state, which the
                // switch above just set for this mode.
                shadeAboveRulerToolStripMenuItem.Enabled = checkBoxAbove.Enabled;
                shadeBelowRulerToolStripMenuItem.Enabled = checkBoxBelow.Enabled;

                checkBoxShowOnLaunch.Checked = Properties.Settings.Default.ShowOnLaunch;
            } catch {
            } finally {
                // Pending messages are processed 100 times while the flag is still set, so control
                // events raised by the assignments above are handled and ignored before user edits
                // count again.
                for (int i = 0; i < 100; i++) {
                    Application.DoEvents();
                }
                // Cleared in finally, so an exception during reloading cannot leave every change
                // handler turned off.
                UpdatingUI = false;
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxRuler;
        private System.Windows.Forms.Label labelRulerSize;
        private System.Windows.Forms.Label labelRulerShadingLevel;
        private System.Windows.Forms.Label labelRulerColour;
        private System.Windows.Forms.GroupBox groupBoxOutside;
        private System.Windows.Forms.Label labelOutsideShadingLevel;
        private System.Windows.Forms.Label labelOutsideColour;
        private System.Windows.Forms.PictureBox pictureBoxOutsideColour;
        private System.Windows.Forms.ColorDialog colorDialogMain;
        /// <summary>
        /// Band size slider, 2 to 90, default 20. Its value is stored as RulerSize or
        /// RulerSizeUnderline depending on the mode.
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarSize;
        /// <summary>
        /// Band shading slider, 0 to 90, so the band's opacity never exceeds 0.9.
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarRulerAndUnderlineShading;
        /// <summary>
        /// Outside shading slider, 10 to 90. Its value is stored for whichever mode is current,
        /// overlay included.
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarOutsideShadingAndOverlay;
        private System.Windows.Forms.Button buttonMinimise;
        private System.Windows.Forms.NotifyIcon notifyIconMain;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripIconClick;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExit;
        private System.Windows.Forms.CheckBox checkBoxShowOnLaunch;
        /// <summary>
        /// 200 ms one-shot used by formMain_Load to hide the window after start-up.
        /// </summary>
        private System.Windows.Forms.Timer timerMinimise;
        private System.Windows.Forms.PictureBox pictureBoxRulerColour;
        private System.Windows.Forms.Button buttonRulerColour;
        private System.Windows.Forms.Button buttonOutsideColour;
        private System.Windows.Forms.CheckBox checkBoxBelow;
        private System.Windows.Forms.CheckBox checkBoxAbove;
        private System.Windows.Forms.Label labelShading;
        /// <summary>
        /// 50 ms debounce between caret events and the caret move; it is enabled by caret changes
        /// and by the Return key.
        /// </summary>
        private System.Windows.Forms.Timer timerUpdateCaret;
        private System.Windows.Forms.Label labelMinus1;
        private System.Windows.Forms.Label labelPlus1;
        private System.Windows.Forms.Label labelMinus2;
        private System.Windows.Forms.Label labelPlus2;
        private System.Windows.Forms.Label labelMinus3;
        private System.Windows.Forms.Label labelPlus3;
        private System.Windows.Forms.GroupBox groupBoxMode;
        private System.Windows.Forms.RadioButton radioButtonOverlay;
        private System.Windows.Forms.RadioButton radioButtonUnderline;
        private System.Windows.Forms.RadioButton radioButtonRuler;
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFile;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFileExit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelpHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAbout;
        private System.Windows.Forms.ToolStripMenuItem modeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shadeAboveRulerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shadeBelowRulerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moreSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rulerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem underlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem overlayToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTipMinimise;
        /// <summary>
        /// Always enabled, 200 ms; re-applies TopMost to the visible helper forms.
        /// </summary>
        private System.Windows.Forms.Timer timerTopMost;
        /// <summary>
        /// Always enabled, 10 ms; polls the pointer position for the band to follow.
        /// </summary>
        private System.Windows.Forms.Timer timerUpdateRulerPos;
        /// <summary>
        /// Always enabled, 500 ms; polls the registry request to show the settings window.
        /// </summary>
        private System.Windows.Forms.Timer timerShowFromSystemTray;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the tray icon, the context menu, the tooltip and all timers, so
            // disposing it removes the icon and stops the timers along with the form.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formMain));
            this.groupBoxRuler = new System.Windows.Forms.GroupBox();
            this.labelMinus2 = new System.Windows.Forms.Label();
            this.labelPlus2 = new System.Windows.Forms.Label();
            this.labelMinus1 = new System.Windows.Forms.Label();
            this.labelPlus1 = new System.Windows.Forms.Label();
            this.buttonRulerColour = new System.Windows.Forms.Button();
            this.trackBarSize = new System.Windows.Forms.TrackBar();
            this.trackBarRulerAndUnderlineShading = new System.Windows.Forms.TrackBar();
            this.pictureBoxRulerColour = new System.Windows.Forms.PictureBox();
            this.labelRulerSize = new System.Windows.Forms.Label();
            this.labelRulerShadingLevel = new System.Windows.Forms.Label();
            this.labelRulerColour = new System.Windows.Forms.Label();
            this.groupBoxOutside = new System.Windows.Forms.GroupBox();
            this.labelMinus3 = new System.Windows.Forms.Label();
            this.labelPlus3 = new System.Windows.Forms.Label();
            this.checkBoxBelow = new System.Windows.Forms.CheckBox();
            this.checkBoxAbove = new System.Windows.Forms.CheckBox();
            this.labelShading = new System.Windows.Forms.Label();
            this.buttonOutsideColour = new System.Windows.Forms.Button();
            this.trackBarOutsideShadingAndOverlay = new System.Windows.Forms.TrackBar();
            this.pictureBoxOutsideColour = new System.Windows.Forms.PictureBox();
            this.labelOutsideShadingLevel = new System.Windows.Forms.Label();
            this.labelOutsideColour = new System.Windows.Forms.Label();
            this.colorDialogMain = new System.Windows.Forms.ColorDialog();
            this.buttonMinimise = new System.Windows.Forms.Button();
            this.notifyIconMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripIconClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rulerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.underlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.overlayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shadeAboveRulerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shadeBelowRulerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moreSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.checkBoxShowOnLaunch = new System.Windows.Forms.CheckBox();
            this.timerMinimise = new System.Windows.Forms.Timer(this.components);
            this.timerUpdateCaret = new System.Windows.Forms.Timer(this.components);
            this.groupBoxMode = new System.Windows.Forms.GroupBox();
            this.radioButtonOverlay = new System.Windows.Forms.RadioButton();
            this.radioButtonUnderline = new System.Windows.Forms.RadioButton();
            this.radioButtonRuler = new System.Windows.Forms.RadioButton();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipMinimise = new System.Windows.Forms.ToolTip(this.components);
            this.timerTopMost = new System.Windows.Forms.Timer(this.components);
            this.timerUpdateRulerPos = new System.Windows.Forms.Timer(this.components);
            this.timerShowFromSystemTray = new System.Windows.Forms.Timer(this.components);
            this.groupBoxRuler.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRulerAndUnderlineShading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRulerColour)).BeginInit();
            this.groupBoxOutside.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarOutsideShadingAndOverlay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOutsideColour)).BeginInit();
            this.contextMenuStripIconClick.SuspendLayout();
            this.groupBoxMode.SuspendLayout();
            this.menuStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxRuler
            // 
            this.groupBoxRuler.Controls.Add(this.labelMinus2);
            this.groupBoxRuler.Controls.Add(this.labelPlus2);
            this.groupBoxRuler.Controls.Add(this.labelMinus1);
            this.groupBoxRuler.Controls.Add(this.labelPlus1);
            this.groupBoxRuler.Controls.Add(this.buttonRulerColour);
            this.groupBoxRuler.Controls.Add(this.trackBarSize);
            this.groupBoxRuler.Controls.Add(this.trackBarRulerAndUnderlineShading);
            this.groupBoxRuler.Controls.Add(this.pictureBoxRulerColour);
            this.groupBoxRuler.Controls.Add(this.labelRulerSize);
            this.groupBoxRuler.Controls.Add(this.labelRulerShadingLevel);
            this.groupBoxRuler.Controls.Add(this.labelRulerColour);
            resources.ApplyResources(this.groupBoxRuler, "groupBoxRuler");
            this.groupBoxRuler.Name = "groupBoxRuler";
            this.groupBoxRuler.TabStop = false;
            // 
            // labelMinus2
            // 
            resources.ApplyResources(this.labelMinus2, "labelMinus2");
            this.labelMinus2.ForeColor = System.Drawing.Color.Gray;
            this.labelMinus2.Name = "labelMinus2";
            // 
            // labelPlus2
            // 
            resources.ApplyResources(this.labelPlus2, "labelPlus2");
            this.labelPlus2.ForeColor = System.Drawing.Color.Gray;
            this.labelPlus2.Name = "labelPlus2";
            // 
            // labelMinus1
            // 
            resources.ApplyResources(this.labelMinus1, "labelMinus1");
            this.labelMinus1.ForeColor = System.Drawing.Color.Gray;
            this.labelMinus1.Name = "labelMinus1";
            // 
            // labelPlus1
            // 
            resources.ApplyResources(this.labelPlus1, "labelPlus1");
            this.labelPlus1.ForeColor = System.Drawing.Color.Gray;
            this.labelPlus1.Name = "labelPlus1";
            // 
            // buttonRulerColour
            // 
            resources.ApplyResources(this.buttonRulerColour, "buttonRulerColour");
            this.buttonRulerColour.Name = "buttonRulerColour";
            this.buttonRulerColour.UseVisualStyleBackColor = true;
            this.buttonRulerColour.Click += new System.EventHandler(this.buttonRulerColour_Click);
            // 
            // trackBarSize
            // 
            resources.ApplyResources(this.trackBarSize, "trackBarSize");
            this.trackBarSize.Maximum = 90;
            this.trackBarSize.Minimum = 2;
            this.trackBarSize.Name = "trackBarSize";
            this.trackBarSize.TickFrequency = 10;
            this.trackBarSize.Value = 20;
            this.trackBarSize.Scroll += new System.EventHandler(this.trackBarSize_Scroll);
            // 
            // trackBarRulerAndUnderlineShading
            // 
            resources.ApplyResources(this.trackBarRulerAndUnderlineShading, "trackBarRulerAndUnderlineShading");
            this.trackBarRulerAndUnderlineShading.Maximum = 90;
            this.trackBarRulerAndUnderlineShading.Name = "trackBarRulerAndUnderlineShading";
            this.trackBarRulerAndUnderlineShading.TickFrequency = 10;
            this.trackBarRulerAndUnderlineShading.Value = 50;
            this.trackBarRulerAndUnderlineShading.Scroll += new System.EventHandler(this.trackBarRulerAndUnderlineShading_Scroll);
            // 
            // pictureBoxRulerColour
            // 
            this.pictureBoxRulerColour.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.pictureBoxRulerColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBoxRulerColour, "pictureBoxRulerColour");
            this.pictureBoxRulerColour.Name = "pictureBoxRulerColour";
            this.pictureBoxRulerColour.TabStop = false;
            this.pictureBoxRulerColour.Click += new System.EventHandler(this.pictureBoxRulerColour_Click);
            // 
            // labelRulerSize
            // 
            resources.ApplyResources(this.labelRulerSize, "labelRulerSize");
            this.labelRulerSize.Name = "labelRulerSize";
            // 
            // labelRulerShadingLevel
            // 
            resources.ApplyResources(this.labelRulerShadingLevel, "labelRulerShadingLevel");
            this.labelRulerShadingLevel.Name = "labelRulerShadingLevel";
            // 
            // labelRulerColour
            // 
            resources.ApplyResources(this.labelRulerColour, "labelRulerColour");
            this.labelRulerColour.Name = "labelRulerColour";
            // 
            // groupBoxOutside
            // 
            this.groupBoxOutside.Controls.Add(this.labelMinus3);
            this.groupBoxOutside.Controls.Add(this.labelPlus3);
            this.groupBoxOutside.Controls.Add(this.checkBoxBelow);
            this.groupBoxOutside.Controls.Add(this.checkBoxAbove);
            this.groupBoxOutside.Controls.Add(this.labelShading);
            this.groupBoxOutside.Controls.Add(this.buttonOutsideColour);
            this.groupBoxOutside.Controls.Add(this.trackBarOutsideShadingAndOverlay);
            this.groupBoxOutside.Controls.Add(this.pictureBoxOutsideColour);
            this.groupBoxOutside.Controls.Add(this.labelOutsideShadingLevel);
            this.groupBoxOutside.Controls.Add(this.labelOutsideColour);
            resources.ApplyResources(this.groupBoxOutside, "groupBoxOutside");
            this.groupBoxOutside.Name = "groupBoxOutside";
            this.groupBoxOutside.TabStop = false;
            this.groupBoxOutside.Enter += new System.EventHandler(this.groupBoxOutside_Enter);
            // 
            // labelMinus3
            // 
            resources.ApplyResources(this.labelMinus3, "labelMinus3");
            this.labelMinus3.ForeColor = System.Drawing.Color.Gray;
            this.labelMinus3.Name = "labelMinus3";
            // 
            // labelPlus3
            // 
            resources.ApplyResources(this.labelPlus3, "labelPlus3");
            this.labelPlus3.ForeColor = System.Drawing.Color.Gray;
            this.labelPlus3.Name = "labelPlus3";
            // 
            // checkBoxBelow
            // 
            this.checkBoxBelow.Checked = true;
            this.checkBoxBelow.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxBelow, "checkBoxBelow");
            this.checkBoxBelow.Name = "checkBoxBelow";
            this.checkBoxBelow.UseVisualStyleBackColor = true;
            this.checkBoxBelow.CheckedChanged += new System.EventHandler(this.checkBoxBelow_CheckedChanged);
            // 
            // checkBoxAbove
            // 
            this.checkBoxAbove.Checked = true;
            this.checkBoxAbove.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxAbove, "checkBoxAbove");
            this.checkBoxAbove.Name = "checkBoxAbove";
            this.checkBoxAbove.UseVisualStyleBackColor = true;
            this.checkBoxAbove.CheckedChanged += new System.EventHandler(this.checkBoxAbove_CheckedChanged);
            // 
            // labelShading
            // 
            resources.ApplyResources(this.labelShading, "labelShading");
            this.labelShading.Name = "labelShading";
            // 
            // buttonOutsideColour
            // 
            resources.ApplyResources(this.buttonOutsideColour, "buttonOutsideColour");
            this.buttonOutsideColour.Name = "buttonOutsideColour";
            this.buttonOutsideColour.UseVisualStyleBackColor = true;
            this.buttonOutsideColour.Click += new System.EventHandler(this.buttonOutsideColour_Click);
            // 
            // trackBarOutsideShadingAndOverlay
            // 
            resources.ApplyResources(this.trackBarOutsideShadingAndOverlay, "trackBarOutsideShadingAndOverlay");
            this.trackBarOutsideShadingAndOverlay.Maximum = 90;
            this.trackBarOutsideShadingAndOverlay.Minimum = 10;
            this.trackBarOutsideShadingAndOverlay.Name = "trackBarOutsideShadingAndOverlay";
            this.trackBarOutsideShadingAndOverlay.TickFrequency = 10;
            this.trackBarOutsideShadingAndOverlay.Value = 50;
            this.trackBarOutsideShadingAndOverlay.Scroll += new System.EventHandler(this.trackBarOutsideShadingAndOverlay_Scroll);
            // 
            // pictureBoxOutsideColour
            // 
            this.pictureBoxOutsideColour.BackColor = System.Drawing.Color.Black;
            this.pictureBoxOutsideColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBoxOutsideColour, "pictureBoxOutsideColour");
            this.pictureBoxOutsideColour.Name = "pictureBoxOutsideColour";
            this.pictureBoxOutsideColour.TabStop = false;
            this.pictureBoxOutsideColour.Click += new System.EventHandler(this.pictureBoxOutsideColour_Click);
            // 
            // labelOutsideShadingLevel
            // 
            resources.ApplyResources(this.labelOutsideShadingLevel, "labelOutsideShadingLevel");
            this.labelOutsideShadingLevel.Name = "labelOutsideShadingLevel";
            // 
            // labelOutsideColour
            // 
            resources.ApplyResources(this.labelOutsideColour, "labelOutsideColour");
            this.labelOutsideColour.Name = "labelOutsideColour";
            // 
            // colorDialogMain
            // 
            this.colorDialogMain.AnyColor = true;
            // 
            // buttonMinimise
            // 
            resources.ApplyResources(this.buttonMinimise, "buttonMinimise");
            this.buttonMinimise.Name = "buttonMinimise";
            this.toolTipMinimise.SetToolTip(this.buttonMinimise, resources.GetString("buttonMinimise.ToolTip"));
            this.buttonMinimise.UseVisualStyleBackColor = true;
            this.buttonMinimise.Click += new System.EventHandler(this.buttonMinimise_Click);
            // 
            // notifyIconMain
            // 
            this.notifyIconMain.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            resources.ApplyResources(this.notifyIconMain, "notifyIconMain");
            this.notifyIconMain.ContextMenuStrip = this.contextMenuStripIconClick;
            this.notifyIconMain.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIconMain_MouseClick);
            // 
            // contextMenuStripIconClick
            // 
            this.contextMenuStripIconClick.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.contextMenuStripIconClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsToolStripMenuItem,
            this.toolStripMenuItemExit});
            this.contextMenuStripIconClick.Name = "contextMenuStripIconClick";
            this.contextMenuStripIconClick.ShowCheckMargin = true;
            this.contextMenuStripIconClick.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStripIconClick, "contextMenuStripIconClick");
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.modeToolStripMenuItem,
            this.shadeAboveRulerToolStripMenuItem,
            this.shadeBelowRulerToolStripMenuItem,
            this.moreSettingsToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            resources.ApplyResources(this.settingsToolStripMenuItem, "settingsToolStripMenuItem");
            // 
            // modeToolStripMenuItem
            // 
            this.modeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rulerToolStripMenuItem,
            this.underlineToolStripMenuItem,
            this.overlayToolStripMenuItem});
            this.modeToolStripMenuItem.Name = "modeToolStripMenuItem";
            resources.ApplyResources(this.modeToolStripMenuItem, "modeToolStripMenuItem");
            // 
            // rulerToolStripMenuItem
            // 
            this.rulerToolStripMenuItem.Name = "rulerToolStripMenuItem";
            resources.ApplyResources(this.rulerToolStripMenuItem, "rulerToolStripMenuItem");
            this.rulerToolStripMenuItem.Click += new System.EventHandler(this.rulerToolStripMenuItem_Click);
            // 
            // underlineToolStripMenuItem
            // 
            this.underlineToolStripMenuItem.Name = "underlineToolStripMenuItem";
            resources.ApplyResources(this.underlineToolStripMenuItem, "underlineToolStripMenuItem");
            this.underlineToolStripMenuItem.Click += new System.EventHandler(this.underlineToolStripMenuItem_Click);
            // 
            // overlayToolStripMenuItem
            // 
            this.overlayToolStripMenuItem.Name = "overlayToolStripMenuItem";
            resources.ApplyResources(this.overlayToolStripMenuItem, "overlayToolStripMenuItem");
            this.overlayToolStripMenuItem.Click += new System.EventHandler(this.overlayToolStripMenuItem_Click);
            // 
            // shadeAboveRulerToolStripMenuItem
            // 
            this.shadeAboveRulerToolStripMenuItem.Name = "shadeAboveRulerToolStripMenuItem";
            resources.ApplyResources(this.shadeAboveRulerToolStripMenuItem, "shadeAboveRulerToolStripMenuItem");
            this.shadeAboveRulerToolStripMenuItem.Click += new System.EventHandler(this.shadeAboveRulerToolStripMenuItem_Click);
            // 
            // shadeBelowRulerToolStripMenuItem
            // 
            this.shadeBelowRulerToolStripMenuItem.Name = "shadeBelowRulerToolStripMenuItem";
            resources.ApplyResources(this.shadeBelowRulerToolStripMenuItem, "shadeBelowRulerToolStripMenuItem");
            this.shadeBelowRulerToolStripMenuItem.Click += new System.EventHandler(this.shadeBelowRulerToolStripMenuItem_Click);
            // 
            // moreSettingsToolStripMenuItem
            // 
            this.moreSettingsToolStripMenuItem.Name = "moreSettingsToolStripMenuItem";
            resources.ApplyResources(this.moreSettingsToolStripMenuItem, "moreSettingsToolStripMenuItem");
            this.moreSettingsToolStripMenuItem.Click += new System.EventHandler(this.moreSettingsToolStripMenuItem_Click);
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            resources.ApplyResources(this.toolStripMenuItemExit, "toolStripMenuItemExit");
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            // 
            // checkBoxShowOnLaunch
            // 
            this.checkBoxShowOnLaunch.Checked = true;
            this.checkBoxShowOnLaunch.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxShowOnLaunch, "checkBoxShowOnLaunch");
            this.checkBoxShowOnLaunch.Name = "checkBoxShowOnLaunch";
            this.checkBoxShowOnLaunch.UseVisualStyleBackColor = true;
            this.checkBoxShowOnLaunch.CheckedChanged += new System.EventHandler(this.checkBoxMinimiseOnStartup_CheckedChanged);
            // 
            // timerMinimise
            // 
            this.timerMinimise.Interval = 200;
            this.timerMinimise.Tick += new System.EventHandler(this.timerMinimise_Tick);
            // 
            // timerUpdateCaret
            // 
            this.timerUpdateCaret.Interval = 50;
            this.timerUpdateCaret.Tick += new System.EventHandler(this.timerUpdateCaret_Tick);
            // 
            // groupBoxMode
            // 
            this.groupBoxMode.Controls.Add(this.radioButtonOverlay);
            this.groupBoxMode.Controls.Add(this.radioButtonUnderline);
            this.groupBoxMode.Controls.Add(this.radioButtonRuler);
            resources.ApplyResources(this.groupBoxMode, "groupBoxMode");
            this.groupBoxMode.Name = "groupBoxMode";
            this.groupBoxMode.TabStop = false;
            // 
            // radioButtonOverlay
            // 
            resources.ApplyResources(this.radioButtonOverlay, "radioButtonOverlay");
            this.radioButtonOverlay.Name = "radioButtonOverlay";
            this.radioButtonOverlay.UseVisualStyleBackColor = true;
            this.radioButtonOverlay.CheckedChanged += new System.EventHandler(this.radioButtonOverlay_CheckedChanged);
            // 
            // radioButtonUnderline
            // 
            resources.ApplyResources(this.radioButtonUnderline, "radioButtonUnderline");
            this.radioButtonUnderline.Name = "radioButtonUnderline";
            this.radioButtonUnderline.UseVisualStyleBackColor = true;
            this.radioButtonUnderline.CheckedChanged += new System.EventHandler(this.radioButtonUnderline_CheckedChanged);
            // 
            // radioButtonRuler
            // 
            this.radioButtonRuler.Checked = true;
            resources.ApplyResources(this.radioButtonRuler, "radioButtonRuler");
            this.radioButtonRuler.Name = "radioButtonRuler";
            this.radioButtonRuler.TabStop = true;
            this.radioButtonRuler.UseVisualStyleBackColor = true;
            this.radioButtonRuler.CheckedChanged += new System.EventHandler(this.radioButtonRuler_CheckedChanged);
            // 
            // menuStripMain
            // 
            this.menuStripMain.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.menuStripMain.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemFile,
            this.toolStripMenuItemHelp});
            resources.ApplyResources(this.menuStripMain, "menuStripMain");
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStripMain_ItemClicked);
            // 
            // toolStripMenuItemFile
            // 
            this.toolStripMenuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemFileExit});
            this.toolStripMenuItemFile.Name = "toolStripMenuItemFile";
            resources.ApplyResources(this.toolStripMenuItemFile, "toolStripMenuItemFile");
            // 
            // toolStripMenuItemFileExit
            // 
            this.toolStripMenuItemFileExit.Name = "toolStripMenuItemFileExit";
            resources.ApplyResources(this.toolStripMenuItemFileExit, "toolStripMenuItemFileExit");
            this.toolStripMenuItemFileExit.Click += new System.EventHandler(this.toolStripMenuItemFileExit_Click);
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemHelpHelp,
            this.toolStripMenuItemAbout});
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            resources.ApplyResources(this.toolStripMenuItemHelp, "toolStripMenuItemHelp");
            // 
            // toolStripMenuItemHelpHelp
            // 
            this.toolStripMenuItemHelpHelp.Name = "toolStripMenuItemHelpHelp";
            resources.ApplyResources(this.toolStripMenuItemHelpHelp, "toolStripMenuItemHelpHelp");
            this.toolStripMenuItemHelpHelp.Click += new System.EventHandler(this.toolStripMenuItemFileHelpHelp_Click);
            // 
            // toolStripMenuItemAbout
            // 
            resources.ApplyResources(this.toolStripMenuItemAbout, "toolStripMenuItemAbout");
            this.toolStripMenuItemAbout.Name = "toolStripMenuItemAbout";
            this.toolStripMenuItemAbout.Click += new System.EventHandler(this.toolStripMenuItemAbout_Click);
            // 
            // timerTopMost
            // 
            this.timerTopMost.Enabled = true;
            this.timerTopMost.Interval = 200;
            this.timerTopMost.Tick += new System.EventHandler(this.timerTopMost_Tick);
            // 
            // timerUpdateRulerPos
            // 
            this.timerUpdateRulerPos.Enabled = true;
            this.timerUpdateRulerPos.Interval = 10;
            this.timerUpdateRulerPos.Tick += new System.EventHandler(this.timerUpdateRulerPos_Tick);
            // 
            // timerShowFromSystemTray
            // 
            this.timerShowFromSystemTray.Enabled = true;
            this.timerShowFromSystemTray.Interval = 500;
            this.timerShowFromSystemTray.Tick += new System.EventHandler(this.timerShowFromSystemTray_Tick);
            // 
            // formMain
            // 
            this.AcceptButton = this.buttonMinimise;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.menuStripMain);
            this.Controls.Add(this.checkBoxShowOnLaunch);
            this.Controls.Add(this.groupBoxOutside);
            this.Controls.Add(this.groupBoxRuler);
            this.Controls.Add(this.groupBoxMode);
            this.Controls.Add(this.buttonMinimise);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStripMain;
            this.MaximizeBox = false;
            this.Name = "formMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.formMain_FormClosed);
            this.Load += new System.EventHandler(this.formMain_Load);
            this.Shown += new System.EventHandler(this.formMain_Shown);
            this.SizeChanged += new System.EventHandler(this.formMain_SizeChanged);
            this.groupBoxRuler.ResumeLayout(false);
            this.groupBoxRuler.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRulerAndUnderlineShading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRulerColour)).EndInit();
            this.groupBoxOutside.ResumeLayout(false);
            this.groupBoxOutside.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarOutsideShadingAndOverlay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOutsideColour)).EndInit();
            this.contextMenuStripIconClick.ResumeLayout(false);
            this.groupBoxMode.ResumeLayout(false);
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
