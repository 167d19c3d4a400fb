/*
 * Puts the program icon in the notification area with a context menu holding a single exit item,
 * and turns tray input into two events: IconClicked for left clicks and ExitClicked for the menu
 * item. The constructor builds the icon and makes it visible at once; any exception there is
 * logged and swallowed, which can leave later properties unset. Dispose releases the icon, the
 * menu item and the menu once, guarded by a flag.
 */
using Talsatec;
using LorveTro.Resources;
using System;
using System.Windows.Forms;

using static LorveTro.Resources.I18N.MainWindow;

namespace LorveTro.Views.Components
{
    public class SystemTray : IDisposable
    {
        #region Properties

        private NotifyIcon SystemTrayIcon { get; }
        private ContextMenuStrip SystemTrayContext { get; }
        private ToolStripMenuItem ItemExit { get; }

        #endregion

        #region Events

        public event EventHandler IconClicked;
        public event EventHandler ExitClicked;

        #endregion

        #region Disposal

        private bool disposedValue;


        /// <summary>
        /// The flag is set even when disposing is false, so only the first call counts and a later
        /// Dispose(true) releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects)
                    SystemTrayIcon.Dispose();
                    ItemExit?.Dispose();
                    SystemTrayContext?.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }

        #endregion

        #region Methods

        public SystemTray()
        {
            try
            {
                SystemTrayIcon = new NotifyIcon()
                {
                    Icon = ResourceHelper.ProgramIcon,
                    Text = TrayIcon_Text,
                    BalloonTipIcon = ToolTipIcon.Info,
                    BalloonTipText = TrayIcon_BalloonTipText,
                    BalloonTipTitle = TrayIcon_BalloonTipTitle,
                    Visible = true
                };

                // Reserves a margin for check marks but none for images beside the menu items.
                SystemTrayContext = new ContextMenuStrip()
                {
                    ShowCheckMargin = true,
                    ShowImageMargin = false
                };

                // Add close menu item
                ItemExit = new ToolStripMenuItem(TrayItemExit_Text, null, (s, _) =>
                {
                    // Raises ExitClicked with the menu item as sender.
                    ExitClicked.Invoke(s, EventArgs.Empty);
                });
                SystemTrayContext.Items.Add(ItemExit);
                SystemTrayIcon.ContextMenuStrip = SystemTrayContext;

                SystemTrayIcon.MouseClick += SystemTrayIcon_MouseClick;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void SystemTrayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // Right clicks are not forwarded; the NotifyIcon shows its attached ContextMenuStrip
            // for them.
            if (e.Button == MouseButtons.Left)
            {
                IconClicked?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Shows the balloon with the title, text and info icon set in the constructor; millis goes
        /// straight to NotifyIcon.ShowBalloonTip.
        /// </summary>
        public void ShowBalloonTip(int millis)
        {
            SystemTrayIcon.ShowBalloonTip(millis);
        }

        #endregion
    }
}
