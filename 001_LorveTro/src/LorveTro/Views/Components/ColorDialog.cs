/*
 * Wraps the Windows Forms colour picker so WPF code can read and write its choice as a media
 * colour. Color converts channel by channel (A, R, G, B) in both directions, so a value set before
 * SelectColor becomes the dialog's starting colour.
 */
using System.Windows.Forms;
using WF = System.Windows.Forms;
using WM = System.Windows.Media;

namespace LorveTro.Views.Components
{
    public class ColorDialog
    {
        #region Fields

        private readonly WF.ColorDialog dlg;

        #endregion

        #region Properties

        public WM.Color Color
        {
            get => FromWinForms(dlg.Color);
            set => dlg.Color = ToWinForms(value);
        }

        #endregion

        #region Methods

        public ColorDialog()
        {
            dlg = new WF.ColorDialog();
        }

        /// <summary>
        /// True only when the user confirms with OK; on cancel, Color keeps its earlier value.
        /// </summary>
        public bool SelectColor()
        {
            return dlg.ShowDialog() == DialogResult.OK;
        }

        private static System.Drawing.Color ToWinForms(WM.Color col)
        {
            return System.Drawing.Color.FromArgb(col.A, col.R, col.G, col.B);
        }

        private static WM.Color FromWinForms(System.Drawing.Color col)
        {
            return WM.Color.FromArgb(col.A, col.R, col.G, col.B);
        }

        #endregion
    }
}
