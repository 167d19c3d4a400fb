using Talsatec;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using LorveTro.Utility;

namespace LorveTro.Views.Windows
{
    /// <summary>
    ///     Interaction logic for OverlayWindow.xaml
    /// </summary>
    public partial class OverlayWindow : Window
    {
        #region Properties

        /// <summary>
        ///     The handle of the window, used to make it click-through
        /// </summary>
        public IntPtr Handle { get; private set; }
        #endregion

        #region Dependency Properties 

        /// <summary>
        ///     Whether the debug border should show or not
        /// </summary>
        public static readonly DependencyProperty DebugBorderVisibilityProperty =
            DependencyProperty.Register("DebugBorderVisibility", typeof(Visibility), typeof(OverlayWindow));

        /// <inheritdoc cref="DebugBorderVisibilityProperty"/>
        public Visibility DebugBorderVisibility
        {
            get => (Visibility)GetValue(DebugBorderVisibilityProperty);
            set => SetValue(DebugBorderVisibilityProperty, value);
        }

        /// <summary>
        ///     The colour of the tint
        /// </summary>
        public static readonly DependencyProperty TintColourProperty =
            DependencyProperty.Register("TintColour", typeof(Color), typeof(OverlayWindow));

        /// <inheritdoc cref="TintColourProperty"/>
        public Color TintColour
        {
            get => (Color)GetValue(TintColourProperty);
            set => SetValue(TintColourProperty, value);
        }

        /// <summary>
        ///     The intensity/opacity of the tint
        /// </summary>
        public static readonly DependencyProperty TintOpacityProperty =
            DependencyProperty.Register("TintOpacity", typeof(double), typeof(OverlayWindow));

        /// <inheritdoc cref="TintOpacityProperty"/>
        public double TintOpacity
        {
            get => (double)GetValue(TintOpacityProperty);
            set => SetValue(TintOpacityProperty, value);
        }
        #endregion

        #region Constructors
        /// <summary>
        ///     Default constructor that initializes the controls and elements
        /// </summary>
        public OverlayWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Events
        /// <summary>
        ///     Called when the Window object becomes active. Handles intialization the window handle and fullscreen.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArgs for the event</param>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // A native handle only exists from SourceInitialized on, so click-through is
                // applied here and not in the constructor.
                Handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                Utils.MakeWindowClickThrough(Handle);
                // Sizes the overlay to the combined area of all displays.
                SetFullscreen();

                // The border's visibility defaults to Visible, so it only shows while a debugger
                // is attached.
                if (!Debugger.IsAttached)
                {
                    DebugBorderVisibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// A DPI change alters the display bounds in device-independent units, so the overlay is
        /// resized.
        /// </summary>
        private void Window_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            try
            {
                SetFullscreen();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
        #endregion

        #region Functions
        private void SetFullscreen()
        {
            try
            {
                // Top, Left, Width and Height are all taken from the one rectangle covering every
                // display.
                Rect rc = Extensions.GetFullscreen(Utils.GetDisplays());
                Top = rc.Top;
                Left = rc.Left;
                Width = rc.Width;
                Height = rc.Height;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
        #endregion
    }
}
