using System.Drawing;
using System.Windows.Forms;

namespace UtilityClass
{
    /// <summary>
    /// The modal "please wait" box shown at a given screen point while the add-in talks to the
    /// server. Animation shows it on its own thread and closes it through Invoke.
    /// </summary>
    public class PleaseWaitDlg : Form
    {
        /// <summary>
        /// Builds the box at location; started tells the caller that the animation is on. The
        /// constructor does no work that can fail, since StopAnimation waits for it.
        /// </summary>
        public PleaseWaitDlg(Point location, bool showInTaskbar, out bool started)
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = showInTaskbar;
            StartPosition = FormStartPosition.Manual;
            Location = location;
            Size = new Size(220, 80);
            TopMost = true;
            Text = ConfigurationHandler.MESSAGE_CAPTION;
            Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Top, TextAlign = ContentAlignment.MiddleCenter, Height = 24 });
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom, Height = 18 });
            started = true;
        }
    }
}
