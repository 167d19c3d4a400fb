using Talsatec;
using LorveTro.Views.Components;
using System;
using System.Globalization;
using System.Windows;

namespace LorveTro
{
    /// <summary>
    ///     Interaction logic for App.xaml: starts the main window and the tray icon
    /// </summary>
    public partial class App : Application
    {
        #region Properties

        /// <summary>
        ///     Whether the true black shader can run here; otherwise the overlay window tints the screen
        /// </summary>
        public static bool IsTrueBlackSupported => TrueBlack.Shader.IsSupported;

        /// <summary>
        ///     The user settings
        /// </summary>
        internal static LorveTro.Properties.Settings Settings => LorveTro.Properties.Settings.Default;

        /// <summary>
        ///     The language of the UI culture, for the help link
        /// </summary>
        public static string Language => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        /// <summary>
        ///     The tray icon with its Exit item
        /// </summary>
        private SystemTray Tray { get; set; }

        #endregion

        #region Events

        /// <summary>
        ///     Called when the application starts. Shows the main window and creates the tray icon.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The StartupEventArgs for the event</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                ErrorHandlerWinForms.Initialize();

                MainWindow = new Views.Windows.MainWindow();
                MainWindow.StateChanged += MainWindow_StateChanged;
                MainWindow.Show();

                Tray = new SystemTray();
                Tray.IconClicked += Tray_IconClicked;
                Tray.ExitClicked += Tray_ExitClicked;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the main window is minimised. Hides it to the tray and shows the balloon.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (MainWindow.WindowState == WindowState.Minimized)
                {
                    MainWindow.Hide();
                    Tray?.ShowBalloonTip(3000);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the tray icon is left clicked. Shows and restores the main window.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void Tray_IconClicked(object sender, EventArgs e)
        {
            try
            {
                MainWindow.Show();
                MainWindow.WindowState = WindowState.Normal;
                MainWindow.Activate();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when Exit is chosen on the tray menu. Closing the main window tears down the tint,
        ///     saves the settings and ends the application.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void Tray_ExitClicked(object sender, EventArgs e)
        {
            try
            {
                MainWindow.Close();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the application ends. Removes the tray icon.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The ExitEventArgs for the event</param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Tray?.Dispose();
        }

        #endregion
    }
}
