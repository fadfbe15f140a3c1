/*
 * Shows a PleaseWaitDlg on its own background thread and closes it later from the caller.
 * ShowAnimation creates the dialog under a lock and sets readytoclose before blocking in
 * ShowDialog; StopAnimation waits on that event, then marshals CloseDialog onto the dialog thread.
 * The dialog field is static, so all instances share it.
 */
using System;
using System.Drawing;
namespace UtilityClass
{
    public class Animation
    {
        private static volatile PleaseWaitDlg _waitDialog;
        static object syncRoot = new Object();
        public bool animationStarted = false;
        private System.Threading.Thread animationThread;
        public Point location;
        public System.Threading.ManualResetEvent readytoclose;
        
        public Animation()
        {
            readytoclose = new System.Threading.ManualResetEvent(false);
        }
        public void StartAnimation(Point p)
        {
            location = p;
            // Reset first, so a later StopAnimation waits for this run's dialog instead of passing
            // on a signal left from an earlier run.
            readytoclose.Reset();
            animationThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.ShowAnimation));
            animationThread.IsBackground = true;
            animationThread.Start();
            System.Threading.Thread.Sleep(500);
        }
        private void CloseDialog()
        {
            _waitDialog.Close();
            _waitDialog = null;
        }
        public void StopAnimation()
        {
            try
            {
                // Blocks until ShowAnimation has created the dialog and set the event.
                readytoclose.WaitOne();
                animationStarted = false;
                if (_waitDialog != null)
                {
                    WaitDialogCallback d = new WaitDialogCallback(CloseDialog);
                    // Invoke runs CloseDialog on the thread that created the form, which is the
                    // thread allowed to close it.
                    _waitDialog.Invoke(d);
                }
                else
                    animationThread.Abort();
            }
            catch
            {

            }
        }
        private void ShowAnimation()
        {
            try
            {
                lock (syncRoot)
                {
                    if (_waitDialog == null)
                    {
                        _waitDialog = new PleaseWaitDlg(location, false,out animationStarted);
                        readytoclose.Set();
                        _waitDialog.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        // delegate
        public delegate void WaitDialogCallback();
    }
}
