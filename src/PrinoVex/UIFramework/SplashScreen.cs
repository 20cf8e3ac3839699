using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// The window shown while the program starts.
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            Label objText = new Label();
            objText.Text = Settings.GetSettingValue("AppName") + "\n\nVersion " + Settings.GetSettingValue("Version") + "\n\nLoading...";
            objText.TextAlign = ContentAlignment.MiddleCenter;
            objText.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);
            objText.ForeColor = Color.White;
            objText.Dock = DockStyle.Fill;
            Controls.Add(objText);
            BackColor = Color.SteelBlue;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(420, 220);
        }

        // The caller shows the splash and sleeps without a message loop: let the window map and
        // paint first (under Mono, Show and Update alone leave it blank).
        protected override void SetVisibleCore(bool p_bValue)
        {
            base.SetVisibleCore(p_bValue);
            for (int iCounter = 0; p_bValue && iCounter < 20; iCounter++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
