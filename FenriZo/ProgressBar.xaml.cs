/*
 * A WPF window that shows a busy indicator and a message label, and owns a BackgroundWorker that
 * is set up to report progress and to accept cancellation. Callers can reach the worker through
 * BgWorker to attach handlers or to replace it. suspendProgress and resumeProgress switch the bar
 * between a still display and an indeterminate animation. Once loaded, the window clears the
 * system-menu style bit so its title bar has no close button. Each method logs exceptions through
 * Log.WriteLog instead of rethrowing them.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using UtilityClass;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for ProgressBar.xaml
    /// </summary>
    public partial class ProgressBar : Window
    {
        /// <summary>
        /// Index passed to GetWindowLong and SetWindowLong that selects the window's style value.
        /// </summary>
        const int GWL_STYLE = -16; //Set window style
        /// <summary>
        /// Style bit for the title-bar system menu; clearing it also removes the close button.
        /// </summary>
        const int WS_SYSMENU = 0x80000; //Window style flag

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);


        private BackgroundWorker m_bgWorker;
        public BackgroundWorker BgWorker
        {
            get { return m_bgWorker; }
            set { m_bgWorker = value; }
        }

        /// <summary>
        /// The cast fails for Content that is neither a string nor null.
        /// </summary>
        public string labelContent
        {
            get { return (string)LabelMsg.Content; }
            set { LabelMsg.Content = value; }
        }

        public ProgressBar()
        {
            InitializeComponent();
            // The worker exists from construction, so BgWorker is never null unless a caller
            // assigns null; a worker assigned later keeps whatever settings it came with.
            m_bgWorker = new BackgroundWorker();
            m_bgWorker.WorkerReportsProgress = true;
            m_bgWorker.WorkerSupportsCancellation = true;
        }
        public void suspendProgress()
        {
            try
            {
                ProgressBarActivity.IsIndeterminate = false;
            }
            catch(Exception ex)
            {
                Log.WriteLog("ProgressBar", "suspendProgress", ex.Message);
            }
        }
        public void resumeProgress()
        {
            try
            {
                ProgressBarActivity.IsIndeterminate = true;
            }
            catch(Exception ex)
            {
                Log.WriteLog("ProgressBar", "resumeProgress", ex.Message);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) //For Hiding the Close Button
        {
            try
            {
                IntPtr hwnd = new WindowInteropHelper(this).Handle;
                // Reads the current style, clears only the WS_SYSMENU bit with & ~, and writes the
                // result back, so every other style bit is kept; the native handle must already
                // exist when this runs.
                SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            }
            catch(Exception ex)
            {
                Log.WriteLog("ProgressBar", "Window_Loaded", ex.Message);
            }
        }
    }
}
