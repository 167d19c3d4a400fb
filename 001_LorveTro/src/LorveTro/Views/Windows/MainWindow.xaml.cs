using Talsatec;
using LorveTro.Resources;
using LorveTro.Views.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using WF = System.Windows.Forms;
using static LorveTro.Resources.I18N.MainWindow;
using Jalnetro.Components.GoogleAnalytics4;
using Talsatec.GA4Helper;

namespace LorveTro.Views.Windows
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constants

        /// <summary>
        /// These bounds match the slider's Minimum and Maximum in MainWindow.xaml, so change both
        /// together. The plus and minus buttons clamp to them: 0.88 + 0.05 = 0.93 becomes 0.9.
        /// </summary>
        private const double MaxTintOpacity = 0.9;
        private const double MinTintOpacity = 0.1;
        private const double StepTintOpacity = 0.05;

        /// <summary>
        /// {0} is the product name, {1} the app language and {2} the file major version, all filled
        /// in by BtnHelp_Click.
        /// </summary>
        private const string HelpFormatLink = "https://www.vendor.example/help/help_files/manuals.php?os=windows&product={0}&language={1}&version={2}";
        #endregion

        #region Dependency Properties

        /// <summary>
        ///     Determines whether the Tint settings are enabled or not
        /// </summary>
        public static readonly DependencyProperty TintEnabledProperty =
                DependencyProperty.Register("TintEnabled", typeof(bool), typeof(MainWindow));

        /// <inheritdoc cref="TintEnabledProperty"/>
        public bool TintEnabled
        {
            // Registered without metadata, so this is false until InitSettings reads the saved
            // value.
            get => (bool)GetValue(TintEnabledProperty);
            set => SetValue(TintEnabledProperty, value);
        }

        /// <summary>
        ///     Determines whether true black is enabled or not
        /// </summary>
        public static readonly DependencyProperty UseTrueBlackProperty =
                DependencyProperty.Register("TrueBlack", typeof(bool), typeof(MainWindow));

        /// <inheritdoc cref="UseTrueBlackProperty"/>
        public bool UseTrueBlack
        {
            get => (bool)GetValue(UseTrueBlackProperty);
            set => SetValue(UseTrueBlackProperty, value);
        }

        /// <summary>
        ///     Determines whether the extended tool panel is visible or not
        /// </summary>
        public static readonly DependencyProperty ExtendedPanelVisibilityProperty =
                DependencyProperty.Register("ExtendedPanelVisiblity", typeof(Visibility), typeof(MainWindow));

        /// <inheritdoc cref="ExtendedPanelVisibilityProperty"/>
        public Visibility ExtendedPanelVisiblity
        {
            // The property name is spelt as registered and as bound in the XAML. All three must
            // change together. Before InitSettings runs it holds Visible, which is the enum's
            // default value.
            get => (Visibility)GetValue(ExtendedPanelVisibilityProperty);
            set => SetValue(ExtendedPanelVisibilityProperty, value);
        }

        /// <summary>
        ///     The tooltip for the extend button
        /// </summary>
        public static readonly DependencyProperty ExtendedPanelToolTipProperty =
                DependencyProperty.Register("ExtendedPanelToolTip", typeof(string), typeof(MainWindow));

        /// <inheritdoc cref="ExtendedPanelToolTipProperty"/>
        public string ExtendedPanelToolTip
        {
            get => (string)GetValue(ExtendedPanelToolTipProperty);
            set => SetValue(ExtendedPanelToolTipProperty, value);
        }

        /// <summary>
        ///     The intensity of the tint
        /// </summary>
        public static readonly DependencyProperty TintOpacityProperty =
            DependencyProperty.Register("TintOpacity", typeof(double), typeof(MainWindow));

        /// <inheritdoc cref="TintOpacityProperty"/>
        public double TintOpacity
        {
            // This defaults to 0.0, below the slider range, until InitSettings assigns the saved
            // opacity.
            get => (double)GetValue(TintOpacityProperty);
            set => SetValue(TintOpacityProperty, value);
        }
        #endregion

        #region Properties
        /// <summary>
        ///     The overlay fallback if true black is not supported
        /// </summary>
        private OverlayWindow Overlay { get; }

        /// <summary>
        ///     The current tint colour
        /// </summary>
        private Color TintColour { get; set; }
        #endregion

        /// <summary>
        /// The timer is only started by slider changes. Its Tick handler and interval are set in
        /// the constructor.
        /// </summary>
        private readonly DispatcherTimer _OpacityChangeTimer = new DispatcherTimer();

        #region Constructors

        /// <summary>
        ///     Default constructor that initializes the controls and elements
        /// </summary>
        public MainWindow()
        {
            // This must run before InitSettings, which writes to the named element BtnTrueBlack.
            InitializeComponent();
            // Overlay is only created when true black is unsupported. Otherwise it stays null, and
            // every user of it checks for that.
            if (!App.IsTrueBlackSupported)
            {
                Overlay = new OverlayWindow { Visibility = Visibility.Visible };
            }
            // Settings are loaded here so that InitImages and InitShader in
            // Window_SourceInitialized see the saved values.
            InitSettings();
            // Register event handlers
            _OpacityChangeTimer.Tick += OpacityChangeTimer_Tick;
            _OpacityChangeTimer.Interval = TimeSpan.FromSeconds(5);
            // The posted event is not awaited, so the constructor never waits on it.
            StartAnalyticsSession();

        }
        #endregion

        #region Events

        /// <summary>
        ///     Called when the Window object becomes active. Handles intialization of images and shader
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // This runs once the window has a native handle. Images are set first, then the shader
            // is set up from the loaded settings.
            try
            {
                InitImages();
                InitShader();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void StartAnalyticsSession()
        {
            GoogleAnalytics4.GA4.PostEvent("ApplicationOpened", "Application", "NA");
        }

        /// <summary>
        ///     Method for reading user settings
        /// </summary>
        private void InitSettings()
        {
            try
            {
                // Initialise the settings from app configurable properties
                TintEnabled = App.Settings.TintEnabled;
                // Even when saved as on, true black is only restored when the platform supports
                // it.
                UseTrueBlack = App.IsTrueBlackSupported && App.Settings.UseTrueBlack;
                // Hack to sync the button
                BtnTrueBlack.IsChecked = UseTrueBlack;
                // Set the extended panel visibility and tooltip based on values in Settings
                if (App.Settings.ShowExtended)
                {
                    ExtendedPanelVisiblity = Visibility.Visible;
                    ExtendedPanelToolTip = BtnHideExtended_ToolTip;
                }
                else
                {
                    ExtendedPanelVisiblity = Visibility.Collapsed;
                    ExtendedPanelToolTip = BtnShowExtended_ToolTip;
                }
                TintOpacity = App.Settings.TintOpacity;
                TintColour = App.Settings.TintColour;
                // Keeps the True Black toggle unusable when there is no shader to switch.
                if (!App.IsTrueBlackSupported)
                {
                    BtnTrueBlack.IsEnabled = false;
                }
            }
            catch (ConfigurationException ex)
            {
                // This means the settings data is corrupted, so we will delete the config file and restart the application
                string fileName = ex.Filename;
                // The config file is deleted before restarting so the new instance starts from
                // defaults. A failed delete is ignored so the restart still happens.
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }
                ErrorHandlerCommon.LogError(ex);
                // Restart starts a new instance, and Environment.Exit then ends this one at once,
                // before it shows a window or saves its settings over the new instance's.
                WF.Application.Restart();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Method for initializing images
        /// </summary>
        private void InitImages()
        {
            try
            {
                // Both images follow values already set by InitSettings, so it must have run
                // first.
                BtnEnabled_Image.Source = TintEnabled ? ResourceHelper.OnImage : ResourceHelper.OffImage;
                BtnToggleExtend_Image.Source = ExtendedPanelVisiblity == Visibility.Visible ? ResourceHelper.LeftArrowImage : ResourceHelper.RightArrowImage;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void InitShader()
        {
            try
            {
                if (App.IsTrueBlackSupported)
                {
                    // The shader is enabled and reset before the first UpdateShader, which turns
                    // it off again if the tint is disabled.
                    TrueBlack.Shader.Enabled = true;
                    TrueBlack.Shader.Reset();
                }
                UpdateShader();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void Window_DpiChanged(object sender, DpiChangedEventArgs e)
        {
        }

        /// <summary>
        ///     Called when the window is closing. Handle uninitialization of resources here
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cleanup follows the same split as the constructor: the shader when true black is
            // supported, the separate overlay window otherwise.
            if (App.IsTrueBlackSupported)
            {
                TrueBlack.Shader.Uninitialize();
            }
            else
            {
                try
                {
                    // The overlay has no Owner set, so it is closed here explicitly.
                    Overlay?.Close();
                }
                catch (Exception ex)
                {
                    ErrorHandlerCommon.LogError(ex);
                }
            }

        }

        /// <summary>
        ///     Called when the window is closed. Used for saving user settings
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Settings are written after Closing has torn down the shader and overlay. These
                // dependency property values are still readable at this point.
                App.Settings.TintEnabled = TintEnabled;
                App.Settings.UseTrueBlack = UseTrueBlack;
                App.Settings.TintColour = TintColour;
                App.Settings.TintOpacity = TintOpacity;
                App.Settings.ShowExtended = ExtendedPanelVisiblity == Visibility.Visible;
                App.Settings.Save();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the tint button is clicked. Determines whether to show or hide the tint.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        /// <seealso cref="LorveTro.Resources.ResourceHelper"/>
        private void BtnEnabled_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A ToggleButton flips IsChecked before raising Click, so the two-way binding has
                // already updated TintEnabled here.
                BtnEnabled_Image.Source = TintEnabled ? ResourceHelper.OnImage : ResourceHelper.OffImage;
                UpdateShader();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the TrueBlack button is clicked. Updates the shader.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void BtnTrueBlack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateShader();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the help button is clicked. Opens a link to the help page
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                string product = "LorveTro";
                // On .NET Framework, Process.Start with a URL opens it in the default browser.
                Process.Start(string.Format(HelpFormatLink, product, App.Language, versionInfo.FileMajorPart));
                // The event is only posted when the launch did not throw.
                GoogleAnalytics4.GA4.PostEvent("HelpOpened", "Application", "NA");
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when a the screen tint colour is selected. Updates the screen tint.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        /// <seealso cref="LorveTro.Views.Windows.OverlayWindow"/>
        private async void ColourButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is System.Windows.Controls.Button button)
                {
                    // Only buttons with a SolidColorBrush background give a colour. Any other
                    // background throws here and is logged below.
                    TintColour = (button.Background as SolidColorBrush).Color;
                    UpdateShaderColour();

                    Dictionary<string, string> GAextraAttributes = new()
                    {
                        { "colour_value", $"{TintColour.R}{TintColour.G}{TintColour.B}"},
                        { "tint_value", TintOpacity.ToString()}
                    };
                    // The tint is already updated before this await, so a slow or failing post
                    // does not delay the colour change.
                    await GoogleAnalytics4.GA4.PostEvent("LorveTroColourChanged", "Feature", "Colour", GAextraAttributes);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the extend arrow has been clicked. Shows and hides the extended panel.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void BtnToggleExtend_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggle extended visibility
                if (ExtendedPanelVisiblity == Visibility.Visible)
                {
                    // Visibility, arrow image and tooltip change as one set. InitSettings and
                    // InitImages pick the same pairs.
                    ExtendedPanelVisiblity = Visibility.Collapsed;
                    BtnToggleExtend_Image.Source = ResourceHelper.RightArrowImage;
                    ExtendedPanelToolTip = BtnShowExtended_ToolTip;
                }
                else
                {
                    ExtendedPanelVisiblity = Visibility.Visible;
                    BtnToggleExtend_Image.Source = ResourceHelper.LeftArrowImage;
                    ExtendedPanelToolTip = BtnHideExtended_ToolTip;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the extra colour button has been clicked. Opens up a colour selection box.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        /// <seealso cref="ColorDialog"/>
        private void BtnExtraColours_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create extra colours dialog and assign the current colour
                ColorDialog dlg = new ColorDialog { Color = TintColour };

                // If the ok button is clicked, update tint colour
                if (dlg.SelectColor())
                {
                    // Only OK applies the choice. Cancel keeps the current colour.
                    TintColour = dlg.Color;
                    UpdateShaderColour();
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the plus button is clicked under the opacity slider. Increments the tint opacity.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void BtnSliderPlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The slider is bound two-way, so this assignment also raises
                // SliOpacity_ValueChanged.
                TintOpacity = Math.Min(MaxTintOpacity, TintOpacity + StepTintOpacity);
                UpdateShaderIntensity();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the tint opacity is changed. Updates the tint opacity.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void SliOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                UpdateShaderIntensity();

                // Tick only stops the timer again, 5 seconds later.
                _OpacityChangeTimer.Start();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     A timer that ticks 5 seconds after the opacity slider has changed and then stops itself.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void OpacityChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                ((DispatcherTimer)sender).Stop();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the minus button is clicked under the opacity slider. Decrements the tint opacity.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void BtnSliderMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clamped to 0.1: 0.12 - 0.05 = 0.07 becomes 0.1.
                TintOpacity = Math.Max(MinTintOpacity, TintOpacity - StepTintOpacity);
                UpdateShaderIntensity();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Called when the ok button is clicked. Minimizes the window.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only minimises the window. The tint stays as it is.
            WindowState = WindowState.Minimized;
        }

        #endregion

        #region Functions

        /// <summary>
        ///     Update shader where the tint visibility is enabled/disabled and with screen or true black setting
        /// </summary>
        /// <seealso cref="LorveTro.Views.Windows.OverlayWindow"/>
        private void UpdateShader()
        {
            try
            {
                if (App.IsTrueBlackSupported)
                {
                    // Set the tint type enum
                    if (TintEnabled)
                    {
                        TrueBlack.Shader.Enabled = true;
                        // Order matters: the tint type and colour are set first, and Update then
                        // applies them.
                        TrueBlack.Shader.SetTintType(UseTrueBlack ? TrueBlack.TintType.True_Black : TrueBlack.TintType.Screen);
                        TrueBlack.Shader.SetColour(TintColour, (float)TintOpacity);
                        TrueBlack.Shader.Update();
                    }
                    else
                    {
                        // The shader is reset before it is disabled, mirroring InitShader's order.
                        TrueBlack.Shader.Reset();
                        TrueBlack.Shader.Enabled = false;
                    }
                }
                else
                {
                    if (Overlay != null)
                    {
                        // Colour and opacity are still copied while hidden, so the overlay is
                        // current when it is shown again.
                        Overlay.Visibility = TintEnabled ? Visibility.Visible : Visibility.Hidden;
                        Overlay.TintColour = TintColour;
                        Overlay.TintOpacity = TintOpacity;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Method for updating the shader colour
        /// </summary>
        /// <seealso cref="LorveTro.Views.Windows.OverlayWindow"/>
        private void UpdateShaderColour()
        {
            try
            {
                if (App.IsTrueBlackSupported)
                {
                    // SetColour also passes the opacity, so a colour change never loses the
                    // current strength.
                    TrueBlack.Shader.SetColour(TintColour, (float)TintOpacity);
                    TrueBlack.Shader.Update();
                }
                else
                {
                    if (Overlay != null)
                    {
                        Overlay.TintColour = TintColour;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Method for updating the shader intensity
        /// </summary>
        /// <seealso cref="LorveTro.Views.Windows.OverlayWindow"/>
        private void UpdateShaderIntensity()
        {
            try
            {
                if (App.IsTrueBlackSupported)
                {
                    // Only the intensity changes here; the colour set earlier is kept.
                    TrueBlack.Shader.SetIntensity((float)TintOpacity);
                    TrueBlack.Shader.Update();
                }
                else
                {
                    if (Overlay != null)
                    {
                        Overlay.TintOpacity = TintOpacity;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        #endregion
    }
}
