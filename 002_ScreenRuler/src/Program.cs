using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenRuler
{
    public static class Program
    {
        #region Fields

        /// <summary>
        /// The splash shown while the settings window loads; formMain_Load closes it.
        /// </summary>
        public static Form splashForm;

        #endregion

        #region Methods

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ShowSplash();
            Application.Run(new formMain());
        }

        /// <summary>
        /// Shows a borderless, centred splash with the product name.
        /// </summary>
        public static void ShowSplash()
        {
            splashForm = new Form {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                Size = new Size(300, 120),
                BackColor = Color.White
            };
            splashForm.Controls.Add(new Label {
                Text = Application.ProductName,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(FontFamily.GenericSansSerif, 20f)
            });
            splashForm.Show();
            Application.DoEvents();
        }

        #endregion
    }
}
