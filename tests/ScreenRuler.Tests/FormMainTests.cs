/*
 * Drives the ScreenRuler settings window end to end on a private STA thread. Run resets the saved
 * settings, shows the splash and a formMain, pumps messages, runs one test body and then disposes
 * every open form. The helpers reach private controls, menu items and fields by name through
 * Controls.Find and reflection. They also raise the protected event methods that a user's action
 * would raise, and move the real pointer. The tests share Settings.Default, the pointer, the
 * registry and Application.OpenForms, so parallel runs are switched off for the assembly.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ScreenRuler;
using ScreenRuler.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScreenRuler.Tests
{
    /// <summary>
    /// Drives formMain as Program starts it: splash first, then the settings window, on a UI thread
    /// of its own that pumps the message loop.
    /// </summary>
    public class FormMainTests
    {
        #region Harness

        /// <summary>
        /// Every test goes through here. WinForms needs an STA thread with its own message queue,
        /// so the body runs on a new thread. Arrange runs after the settings reset but before
        /// formMain is built, so the form sees a changed setting when it starts.
        /// </summary>
        private static void Run(Action<formMain> body, Action arrange = null)
        {
            Exception error = null;
            Thread thread = new Thread(() => {
                try {
                    // Each test starts from the default settings, so a value saved by an earlier
                    // test cannot shift the positions asserted here.
                    Settings.Default.Reset();
                    arrange?.Invoke();
                    // The splash comes first, as in Main; the Start test expects the form to have
                    // disposed it.
                    Program.ShowSplash();
                    formMain form = new formMain();
                    form.Show();
                    // Gives the form's load and first layout 300 ms of message pumping before the
                    // body asserts anything.
                    Pump(300);
                    try {
                        body(form);
                    } finally {
                        // OpenForms is copied to a list first, because disposing a form removes it
                        // from that collection while the loop walks it. Disposing the shading
                        // windows here means Shading<T> finds exactly one window in the next test.
                        foreach (Form open in Application.OpenForms.Cast<Form>().ToList()) {
                            open.Dispose();
                        }
                    }
                } catch (Exception e) {
                    // A failure on the UI thread would otherwise be lost. It is kept here and
                    // rethrown on the test thread after Join.
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) {
                // ExceptionDispatchInfo rethrows with the original stack trace, so the report
                // points into the test body rather than at this line.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Pumps for a wall-clock time, not for a count of messages; the 5 ms sleep stops the loop
        /// from spinning a core. Timers and posted messages fire only while this loop pumps.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds) {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // The search covers nested containers too. Single throws when no control or more than
            // one control has the name, so a renamed control fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static T Field<T>(formMain form, string name)
        {
            // Reads a private instance field of formMain. A wrong name makes GetField return null,
            // and the call then fails with NullReferenceException.
            return (T)typeof(formMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static ToolStripMenuItem MenuItem(ToolStripItemCollection items, string name)
        {
            // Searches depth first: each item is checked, then its drop-down, and the first match
            // wins. OfType skips separators and other non-menu items, and null means the name is
            // nowhere in the tree.
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>()) {
                ToolStripMenuItem found = item.Name == name ? item : MenuItem(item.DropDownItems, name);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        private static ToolStripMenuItem TrayItem(formMain form, string name)
        {
            return MenuItem(Field<ContextMenuStrip>(form, "contextMenuStripIconClick").Items, name);
        }

        private static ToolStripMenuItem MainMenuItem(formMain form, string name)
        {
            return MenuItem(Find<MenuStrip>(form, "menuStripMain").Items, name);
        }

        private static Form Shading<T>() where T : Form
        {
            // Single throws unless exactly one open form has type T; the disposal in Run keeps
            // this true between tests.
            return Application.OpenForms.OfType<T>().Single();
        }

        /// <summary>
        /// Raises the control's protected event method as the user's action would.
        /// </summary>
        private static void Raise(Control control, string method)
        {
            // Looks for the overload that takes exactly one EventArgs, so the protected OnScroll
            // or OnClick is found even where other overloads exist.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null,
                                        new[] { typeof(EventArgs) }, null).Invoke(control, new object[] { EventArgs.Empty });
        }

        private static void Scroll(formMain form, string trackBar, int value)
        {
            TrackBar bar = Find<TrackBar>(form, trackBar);
            // Setting Value alone does not raise Scroll, the event a user's drag raises, so
            // OnScroll is raised by hand afterwards.
            bar.Value = value;
            Raise(bar, "OnScroll");
        }

        private static void MovePointer(int x, int y)
        {
            // Moves the real system pointer, then pumps for 100 ms so that code following the
            // pointer has time to move the windows.
            Cursor.Position = new Point(x, y);
            Pump(100);
        }

        /// <summary>
        /// Runs the body with the display split into two screens, one stacked above the other, as
        /// Mono lists a display's monitors, and hands it the lower screen's bounds.
        /// </summary>
        private static void StackedScreens(Action<Rectangle> body)
        {
            // Swaps Screen's private static array for two screens made with Screen's private
            // constructor. Its arguments are the primary flag, the device name, the bounds and the
            // working area.
            FieldInfo allScreens = typeof(Screen).GetField("all_screens", BindingFlags.NonPublic | BindingFlags.Static);
            ConstructorInfo screen = typeof(Screen).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                                   new[] { typeof(bool), typeof(string), typeof(Rectangle), typeof(Rectangle) }, null);
            Screen[] displays = (Screen[])allScreens.GetValue(null);
            Rectangle whole = Screen.PrimaryScreen.Bounds;
            // Halves the primary screen. With bounds 0,0,1920,1080 the upper screen runs from 0 to
            // 540 in y and the lower one from 540 to 1080. With an odd height, the last pixel row
            // belongs to neither screen.
            Rectangle upper = new Rectangle(whole.Left, whole.Top, whole.Width, whole.Height / 2);
            Rectangle lower = new Rectangle(whole.Left, upper.Bottom, whole.Width, whole.Height / 2);
            allScreens.SetValue(null, new[] { (Screen)screen.Invoke(new object[] { true, "upper", upper, upper }),
                                              (Screen)screen.Invoke(new object[] { false, "lower", lower, lower }) });
            try {
                body(lower);
            } finally {
                // Puts the real screens back even when the body fails, so later tests see the true
                // display.
                allScreens.SetValue(null, displays);
            }
        }

        #endregion

        #region Start

        [Fact]
        public void Start_ShowsTheSettingsWindowAndTheRulerWindowsAndClosesTheSplash()
        {
            Run(form => {
                // The splash must be disposed, not just hidden: the form closed it during load.
                Assert.True(Program.splashForm.IsDisposed);
                Assert.True(form.Visible);
                Assert.Equal("Ruler", Find<GroupBox>(form, "groupBoxRuler").Text);
                Assert.True(Shading<formTop>().Visible);
                Assert.True(Shading<formMiddle>().Visible);
                Assert.True(Shading<formBottom>().Visible);
                // Colours are compared by ToArgb, because Color equality also compares names, so a
                // named and an unnamed colour with the same channels would count as different.
                Assert.Equal(Settings.Default.RulerColour.ToArgb(), Shading<formMiddle>().BackColor.ToArgb());
                // This is the default opacity of the outside shading, checked to two decimals.
                Assert.Equal(0.5, Shading<formBottom>().Opacity, 2);
            });
        }

        [Fact]
        public void Start_WithShowOnLaunchOff_HidesTheWindowToTheTray()
        {
            Run(form => {
                // Extra pumping makes sure the hide that follows launch has happened before the
                // window's visibility is read.
                Pump(400);
                Assert.False(form.Visible);
                // Hiding to the tray has counted one balloon.
                Assert.Equal(1, Settings.Default.ShowIconBalloon);
                Assert.True(Shading<formMiddle>().Visible);
            }, () => Settings.Default.ShowOnLaunch = false);
        }

        #endregion

        #region Modes

        [Fact]
        public void RulerMode_CentresTheBandOnThePointer()
        {
            Run(form => {
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                MovePointer(screen.Left + 300, screen.Top + 400);
                // Integer division runs first. For a height of 1080, 1080 / 200 is 5, and 5 times
                // the default size 20 gives 100 pixels, not 108.
                int rulerHeight = screen.Height / 200 * 20;
                Form top = Shading<formTop>(), middle = Shading<formMiddle>(), bottom = Shading<formBottom>();

                // The band is one pixel taller than the ruler height on each side, so it is 102
                // pixels for the 1080 example.
                Assert.Equal(rulerHeight + 2, middle.Height);
                // The band is centred on the pointer and shifted up by its extra pixel: 400 - 50 -
                // 1 = 349 below the screen's top in the 1080 example.
                Assert.Equal(screen.Top + 400 - rulerHeight / 2 - 1, middle.Top);
                // The outside windows overlap the band by one pixel row, so no gap shows at its
                // edges.
                Assert.Equal(middle.Top + 1, top.Bottom);
                Assert.Equal(middle.Bottom - 1, bottom.Top);
                Assert.Equal(screen.Width, middle.Width);
                // The window below keeps the full screen height, so it reaches past the bottom of
                // the screen instead of being trimmed to the space left.
                Assert.Equal(screen.Height, bottom.Height);

                StackedScreens(lower => {
                    MovePointer(lower.Left + 300, lower.Top + 200);
                    // The height now comes from the lower screen, the one under the pointer. For a
                    // lower half of 540 pixels, 540 / 200 * 20 is 40 and half of that is 20, so
                    // the band starts 21 pixels above the pointer.
                    Assert.Equal(lower.Top + 200 - lower.Height / 200 * 20 / 2 - 1, middle.Top);
                });
            });
        }

        [Fact]
        public void UnderlineMode_PutsTheLineUnderThePointer()
        {
            Run(form => {
                Find<RadioButton>(form, "radioButtonUnderline").Checked = true;
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                MovePointer(screen.Left + 300, screen.Top + 400);
                Form top = Shading<formTop>(), middle = Shading<formMiddle>();

                // The underline's height is the size divided by ten plus the two border pixels: 20
                // / 10 + 2 = 4.
                Assert.Equal(20 / 10 + 2, middle.Height);
                // The line sits 20 pixels below the pointer, less its one border pixel.
                Assert.Equal(screen.Top + 400 + 20 - 1, middle.Top);
                Assert.Equal(screen.Top + 400 + 20, top.Bottom);
                // The expected opacity is 0.5 / 1.5, about 0.33.
                Assert.Equal(0.5 / 1.5, top.Opacity, 2);

                StackedScreens(lower => {
                    MovePointer(lower.Left + 300, lower.Top + 200);
                    // On the lower screen, the line still sits 20 pixels below the pointer.
                    Assert.Equal(lower.Top + 200 + 20, top.Bottom);
                });
            });
        }

        [Fact]
        public void OverlayMode_CoversTheScreenWithOneWindow()
        {
            Run(form => {
                // The mode is chosen from the tray menu, so this also checks that the menu and the
                // settings window stay in step.
                TrayItem(form, "overlayToolStripMenuItem").PerformClick();
                MovePointer(200, 200);

                Assert.True(Shading<formTop>().Visible);
                Assert.False(Shading<formMiddle>().Visible);
                Assert.False(Shading<formBottom>().Visible);
                // One window covers the bounding box of all monitors, not just the primary screen.
                Assert.Equal(SystemInformation.VirtualScreen, Shading<formTop>().Bounds);
                Assert.False(Find<GroupBox>(form, "groupBoxRuler").Enabled);
                Assert.False(TrayItem(form, "shadeAboveRulerToolStripMenuItem").Enabled);
            });
        }

        [Fact]
        public void ChangingMode_KeepsEachModesValuesApart()
        {
            Run(form => {
                // The value 40 is stored for Ruler mode only.
                Scroll(form, "trackBarSize", 40);
                Find<CheckBox>(form, "checkBoxAbove").Checked = false;

                Find<RadioButton>(form, "radioButtonUnderline").Checked = true;
                // Underline mode shows its own values: the default size of 20, with shading above
                // still on.
                Assert.Equal(20, Find<TrackBar>(form, "trackBarSize").Value);
                Assert.True(Find<CheckBox>(form, "checkBoxAbove").Checked);
                Scroll(form, "trackBarSize", 60);

                TrayItem(form, "rulerToolStripMenuItem").PerformClick();
                Assert.Equal(40, Find<TrackBar>(form, "trackBarSize").Value);
                Assert.False(Find<CheckBox>(form, "checkBoxAbove").Checked);
                // The tray item's check mark follows the mode, whichever control changed it.
                Assert.True(TrayItem(form, "rulerToolStripMenuItem").Checked);

                TrayItem(form, "underlineToolStripMenuItem").PerformClick();
                Assert.Equal(60, Find<TrackBar>(form, "trackBarSize").Value);
                // Each mode's size is written to a setting of its own.
                Assert.Equal(40, Settings.Default.RulerSize);
                Assert.Equal(60, Settings.Default.RulerSizeUnderline);
            });
        }

        #endregion

        #region Settings of the shading windows

        [Fact]
        public void TrackBars_ChangeTheShadingWindowsAtOnce()
        {
            Run(form => {
                // The shading track bars are in percent: 30 gives the band an opacity of 0.3, and
                // 80 gives 0.8 outside it.
                Scroll(form, "trackBarRulerAndUnderlineShading", 30);
                Scroll(form, "trackBarOutsideShadingAndOverlay", 80);
                Scroll(form, "trackBarSize", 40);
                MovePointer(300, 301);

                Assert.Equal(0.3, Shading<formMiddle>().Opacity, 2);
                Assert.Equal(0.8, Shading<formTop>().Opacity, 2);
                // With size 40 on a 1080 screen, the expected height is 1080 / 200 * 40 + 2 = 202.
                Assert.Equal(Screen.PrimaryScreen.Bounds.Height / 200 * 40 + 2, Shading<formMiddle>().Height);
            });
        }

        [Fact]
        public void ShadeAboveAndBelow_ShowAndHideTheOutsideWindows()
        {
            Run(form => {
                Find<CheckBox>(form, "checkBoxAbove").Checked = false;
                Assert.False(Shading<formTop>().Visible);
                // The outside track bar stays enabled while the window below still shades.
                Assert.True(Find<TrackBar>(form, "trackBarOutsideShadingAndOverlay").Enabled);

                TrayItem(form, "shadeBelowRulerToolStripMenuItem").PerformClick();
                Assert.False(Shading<formBottom>().Visible);
                Assert.False(Settings.Default.ShadeBelow);
                // The outside track bar is disabled only once shading is off both above and below.
                Assert.False(Find<TrackBar>(form, "trackBarOutsideShadingAndOverlay").Enabled);

                // The tray item and the check box share one state, so clicking the tray item
                // brings back the window above.
                TrayItem(form, "shadeAboveRulerToolStripMenuItem").PerformClick();
                Assert.True(Shading<formTop>().Visible);
                Assert.True(TrayItem(form, "shadeAboveRulerToolStripMenuItem").Checked);
            });
        }

        [Fact]
        public void ColourDialogs_RecolourTheWindowsOnOkOnly()
        {
            Run(form => {
                ColorDialog dialog = Field<ColorDialog>(form, "colorDialogMain");
                DialogResult answer = DialogResult.OK;
                Color chosen = Color.FromArgb(255, 0, 128, 255);
                // ShowDialog blocks until the dialog closes, so a timer on this thread answers the
                // dialog from inside its own message loop.
                System.Windows.Forms.Timer answerDialog = new System.Windows.Forms.Timer { Interval = 300 };
                answerDialog.Tick += (s, e) => {
                    // The first modal form found is taken to be the dialog, and setting its
                    // DialogResult closes it.
                    Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (open != null) {
                        // The closure reads answer and chosen on each tick, so changing them
                        // further down changes how the next dialog is answered.
                        dialog.Color = chosen;
                        open.DialogResult = answer;
                    }
                };
                answerDialog.Start();

                Find<Button>(form, "buttonRulerColour").PerformClick();
                // PerformClick returns only after the dialog has closed, so the colour is already
                // applied here.
                Assert.Equal(chosen.ToArgb(), Shading<formMiddle>().BackColor.ToArgb());

                // A picture box has no PerformClick, so its protected OnClick is raised instead;
                // it opens the same dialog for the outside colour.
                Raise(Find<PictureBox>(form, "pictureBoxOutsideColour"), "OnClick");
                Assert.Equal(chosen.ToArgb(), Shading<formBottom>().BackColor.ToArgb());
                Assert.Equal(chosen.ToArgb(), Settings.Default.OutsideColour.ToArgb());

                answer = DialogResult.Cancel;
                chosen = Color.Red;
                Find<Button>(form, "buttonOutsideColour").PerformClick();
                // The timer is stopped before the assertion so that it answers no later dialog.
                answerDialog.Stop();
                // Cancel must leave the windows as they were, so the red set on the dialog is not
                // applied.
                Assert.NotEqual(Color.Red.ToArgb(), Shading<formTop>().BackColor.ToArgb());
            });
        }

        #endregion

        #region Hiding and showing

        [Fact]
        public void Hide_ShowsTheBalloonOnTheFirstThreeHidesAndTheTrayShowsTheWindowAgain()
        {
            Run(form => {
                Find<Button>(form, "buttonMinimise").PerformClick();
                Assert.False(form.Visible);

                TrayItem(form, "moreSettingsToolStripMenuItem").PerformClick();
                Assert.True(form.Visible);

                Find<Button>(form, "buttonMinimise").PerformClick();

                NotifyIcon icon = Field<NotifyIcon>(form, "notifyIconMain");
                // A left click on the tray icon is raised through NotifyIcon's protected
                // OnMouseClick, since no real click reaches the icon.
                typeof(NotifyIcon).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(icon, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                Assert.True(form.Visible);
                // The window is also restored from any minimised state, not just shown.
                Assert.Equal(FormWindowState.Normal, form.WindowState);

                Find<Button>(form, "buttonMinimise").PerformClick();
                TrayItem(form, "moreSettingsToolStripMenuItem").PerformClick();
                Find<Button>(form, "buttonMinimise").PerformClick();
                Assert.False(form.Visible);
                // There were four hides in all, yet the count stops at 3: the balloon shows on the
                // first three hides only.
                Assert.Equal(3, Settings.Default.ShowIconBalloon);
            });
        }

        [Fact]
        public void ShowRequestInTheRegistry_ShowsTheWindowAndIsCleared()
        {
            Run(form => {
                Find<Button>(form, "buttonMinimise").PerformClick();
                // CreateSubKey opens the key, or creates it if it is missing, before the show
                // request is written.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Software\\ScreenRuler")) {
                    key.SetValue("Show", "True");
                }
                // A full second of pumping gives the form time to notice the new value.
                Pump(1000);

                Assert.True(form.Visible);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Software\\ScreenRuler")) {
                    // Once acted on, the request is reset to an empty string rather than deleted.
                    Assert.Equal("", key.GetValue("Show"));
                }
            });
        }

        #endregion

        #region Menus

        [Fact]
        public void About_ShowsTheProductNameAndVersion()
        {
            Run(form => {
                string shown = null;
                // MessageBox.Show blocks as well, so a timer on this thread reads the box and
                // closes it.
                System.Windows.Forms.Timer readBox = new System.Windows.Forms.Timer { Interval = 300 };
                readBox.Tick += (s, e) => {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (box != null) {
                        // The message is drawn on the box, so it is read from the box's own text fields.
                        shown = string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                                                    .Where(f => f.FieldType == typeof(string))
                                                    .Select(f => (string)f.GetValue(box))) + " " + box.Text;
                        // Closing the box lets the click below return.
                        box.Close();
                    }
                };
                readBox.Start();

                MainMenuItem(form, "toolStripMenuItemAbout").PerformClick();
                readBox.Stop();

                // The expected text uses the assembly's informational version, not its file
                // version.
                string version = typeof(formMain).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
                Assert.Contains("ScreenRuler " + version, shown);
            });
        }

        [Fact]
        public void Exit_SavesTheSettingsForTheNextStart()
        {
            Run(form => {
                // These are changes made in overlay mode that Exit must write out.
                Find<RadioButton>(form, "radioButtonOverlay").Checked = true;
                Scroll(form, "trackBarOutsideShadingAndOverlay", 70);

                MainMenuItem(form, "toolStripMenuItemFileExit").PerformClick();
                Pump(100);
                // Either outcome passes, since closing may or may not dispose the form before this
                // check runs.
                Assert.True(form.IsDisposed || !form.Visible);
                // The tray icon must be hidden on exit, so no icon is left in the notification
                // area.
                Assert.False(Field<NotifyIcon>(form, "notifyIconMain").Visible);

                // Overwrites the values in memory, then Reload reads the saved file back, so only
                // values that Exit really saved survive.
                Settings.Default.Mode = 0;
                Settings.Default.OutsideShadingOverlay = 50;
                Settings.Default.Reload();
                Assert.Equal((int)formMain.RulerMode.Overlay, Settings.Default.Mode);
                Assert.Equal(70, Settings.Default.OutsideShadingOverlay);
            });
        }

        #endregion

        #region Windows only

        [Fact]
        public void WordFontSize_WithoutWord_ReturnsTheLastSize()
        {
            // The object is built directly, with no form shown. No Word instance is running, so
            // the last known size comes back, which is 11 here.
            Assert.Equal(11f, new formMain.GetWord().FontSize());
        }

        #endregion
    }
}
