using System.Windows.Forms;

namespace ScreenRuler
{
    /// <summary>
    /// A shading window of the ruler: borderless, not in the taskbar, placed by formMain, topmost,
    /// never taking the focus, and click-through on Windows. formMain sets its position, size,
    /// BackColor and Opacity.
    /// </summary>
    public class formShading : Form
    {
        #region Constants

        private const int WS_EX_TRANSPARENT = 0x00000020;
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_LAYERED = 0x00080000;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        #endregion

        #region Constructors

        public formShading()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The window is shown without being activated, so the focus stays where the user is working.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Layered and transparent let mouse clicks pass through the window to the text below it.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_LAYERED | WS_EX_TRANSPARENT | WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
                return cp;
            }
        }

        #endregion
    }

    /// <summary>
    /// Shades above the band in Ruler and Underline mode, and the whole virtual screen in Overlay mode.
    /// </summary>
    public class formTop : formShading
    {
    }

    /// <summary>
    /// The band itself: the ruler or the underline.
    /// </summary>
    public class formMiddle : formShading
    {
    }

    /// <summary>
    /// Shades below the band in Ruler and Underline mode.
    /// </summary>
    public class formBottom : formShading
    {
    }
}
