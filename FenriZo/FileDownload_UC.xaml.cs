/*
 * Shows one document download as a row with the file name, target folder, project link, progress
 * bar and size, and runs the download on its own background thread. The Loaded handler builds the
 * target path and starts that thread. Each thread queues on a static semaphore shared by every
 * instance. Progress comes back through a callback that is marshalled to the UI thread. Success is
 * judged afterwards by whether the file exists on disk. A completed row then offers a folder link
 * and a button to open the model in Navisworks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using UtilityClass;
using Application = Autodesk.Navisworks.Api.Application;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for FileDownload_UC.xaml
    /// </summary>
    public partial class FileDownload_UC : UserControl
    {
        // Static
        public static int N_ACTIVE_DOWNLOADS = 0;
        /// <summary>
        /// The downloads that run at once; the others wait on their threads for a free slot.
        /// </summary>
        public const int MAX_CONCURRENT_DOWNLOAD_LIMIT = 1;
        /// <summary>
        /// Each download thread takes a slot before using the DAL and returns it in its finally
        /// block; with a limit of 1, a second control's thread blocks in Wait until the first one
        /// finishes.
        /// </summary>
        static readonly SemaphoreSlim s_downloadSlots = new SemaphoreSlim(MAX_CONCURRENT_DOWNLOAD_LIMIT);
        
        // Private data members
        string m_strFileName;
        /// <summary>
        /// Holds the target directory, not the file path; the file path is rebuilt wherever needed
        /// by combining it with the sanitized document name.
        /// </summary>
        string m_strFullFilePath;
        double m_nBytesDownloaded;
        string m_strOriginalFileName;
        int m_nServerRevisionNumber;
        double m_nBytesRemaining;
        int m_nPercentageCompleted;
        /// <summary>
        /// Set to DOWNLOADING on the download thread, and to DOWNLOADED or FAILED inside dispatcher
        /// callbacks on the UI thread.
        /// </summary>
        FileDownloadStatus m_downloadStatus;
        FileDownloadedAs m_fileDownloadedAs;

        // Enums
        public enum FileDownloadStatus
        {
            PENDING, // waiting to be downloaded
            DOWNLOADING, // download processfIle is in progress...
            DOWNLOADED, // download complete...
            FAILED, // failed to download...
        };

        public enum FileDownloadedAs
        {
            NONE, // status not yet calculated
            NEW, // Downloaded as a new file
            REVISION //Downlaoded as a new Revision to an existing file on user machine
        };

        #region Other Private data members
        BackgroundWorker m_bgWorker;
        DMRepoDAL m_objDAL;
        /// <summary>
        /// Serializes the blocking Dispatcher.Invoke calls from progress callbacks and the failure
        /// branch, so this control's UI updates run one at a time.
        /// </summary>
        object uiThreadLock = new object();
        // Vars for download
        ECMDocument m_ecmDoc;
        string m_strTargetDirectory;
        Project m_proj;
        #endregion

        /// <summary>
        /// The name and path labels are filled only when a target directory is given; with an empty
        /// one UserControl_Loaded starts no download and the row stays PENDING.
        /// </summary>
        public FileDownload_UC(ECMDocument _ecmDoc, string _strTargetDirectory, Project _proj)
        {
            InitializeComponent();

            m_objDAL = new DMRepoDAL();
            m_bgWorker = new BackgroundWorker();
            m_bgWorker.DoWork += new DoWorkEventHandler(beginDownloadProcedure);
            m_bgWorker.WorkerReportsProgress = true;
            m_bgWorker.WorkerSupportsCancellation = true;

            m_downloadStatus = FileDownloadStatus.PENDING;
            m_fileDownloadedAs = FileDownloadedAs.NONE;

            m_strTargetDirectory = _strTargetDirectory;
            m_ecmDoc = _ecmDoc;
            m_proj = _proj;
            if (!string.IsNullOrEmpty(m_strTargetDirectory))
            {
                m_strFullFilePath = _strTargetDirectory;

                m_strFileName = _ecmDoc.fullName;
                m_strOriginalFileName = m_strFileName;

                lbFileName.Content = m_strFileName;
                lbFileName.ToolTip = m_strFileName;
                lbFilePath.Text = m_strFullFilePath;
                lbFilePath.ToolTip = lbFilePath.Text;
            }
            // The project link is shown only when a project was passed, and it opens the project
            // item in the browser.
            if (m_proj != null)
            {
                String strProjectName = "Downloaded from SylaRo: " + m_proj.Text + " >> Documents >> Models";
                Hyperlink uploadDirLink = new Hyperlink(new Run(strProjectName));
                uploadDirLink.Click += new RoutedEventHandler(SylaRoUploadPlaceHperlink_Click);
                lbProject.Content = uploadDirLink;
                lbProject.ToolTip = strProjectName;
            }

            // Begin download process ...
            m_bgWorker.RunWorkerAsync();
        }

        private async void beginDownloadProcedure(object sender, DoWorkEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "beginUploadProcedure", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Starts the download on a background thread when the control is first shown; past the
        /// concurrency limit the thread waits for a free slot.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Both this check and the combined-path check below return silently when they
                // fail: no thread starts, the counter is not raised and the row stays PENDING.
                if (!string.IsNullOrEmpty(m_strTargetDirectory) && m_strTargetDirectory.Length < 248)
                {
                    // Local file path where model will be downloaded
                    string _ecmDownloadFilePath = Path.Combine(m_strTargetDirectory, UtilityFunctions.SanitizeFileName(m_ecmDoc.fullName));
                    if (_ecmDownloadFilePath.Length >= 260)
                    {
                        return;
                    }
                    // The DAL calls this callback to report progress; UpdateProgressBar marshals
                    // each call to the UI thread, so the callback may run on any thread.
                    Action<int, long> updateCallback = (x, s) =>
                    {
                        UpdateProgressBar(x, s);
                    };

                    Thread t = new Thread(new ThreadStart(() => DownloadECMDoc(updateCallback, m_ecmDoc, _ecmDownloadFilePath)));
                    // A background thread does not keep the process alive while it waits or
                    // downloads.
                    t.IsBackground = true;
                    t.Start();

                    // The counter is raised on the UI thread and lowered on the download thread.
                    Interlocked.Increment(ref N_ACTIVE_DOWNLOADS);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "UserControl_Loaded", ex.Message, LogType.ERROR);
            }
        }

        private void DownloadECMDoc(Action<int, long> updateProgress, ECMDocument ecmDoc, string ecmDocDownloadPath)
        {
            // Taken outside the try with no timeout, so the finally only releases a slot this
            // thread actually holds.
            s_downloadSlots.Wait();
            try
            {
                // The event is reset before the call and waited on after it, so this thread
                // continues only once the DAL sets it, and it keeps the slot until then.
                m_objDAL.mreForECMDocDownload.Reset();
                m_downloadStatus = FileDownloadStatus.DOWNLOADING;

                string _strDownloadResponse = m_objDAL.downloadFile(ecmDoc, ecmDocDownloadPath, updateProgress, false);
                m_objDAL.mreForECMDocDownload.WaitOne();

                UtilityFunctions.saveProjectUsedForUploadDownload(m_proj);

                // Success is decided by the file being on disk, not by the response string, which
                // is only used as the failure tooltip.
                if (File.Exists(ecmDocDownloadPath))
                {
                    FileInfo fi = new FileInfo(ecmDocDownloadPath);
                    // Forces the 100 % state with the real size on disk, which marks the row
                    // DOWNLOADED even if the DAL's last callback stopped short.
                    UpdateProgressBar(100, fi.Length);

                    // Invoke blocks this thread until the prompt is answered, so the slot and the
                    // counter stay held while it is open; No and Cancel just close it.
                    Dispatcher.Invoke((Action)(() =>
                    {
                        MessageBoxResult result = MessageBox.Show("Do you wish to open the downloaded file '" + Path.GetFileName(ecmDocDownloadPath) + "' in Navisworks Manage?", "Download", MessageBoxButton.YesNoCancel);
                        if (result == MessageBoxResult.Yes)
                        {
                            Autodesk.Navisworks.Api.Document doc = null;
                            doc = Application.ActiveDocument;
                            // With no active Navisworks document, a Yes answer does nothing.
                            if (doc != null)
                            {
                                doc.OpenFile(ecmDocDownloadPath);
                            }
                        }
                    }));
                }
                else
                {
                    // A full red bar marks the failure, and the size label is cleared.
                    lock (uiThreadLock)
                    {
                        parentGrid.Dispatcher.Invoke((Action)(() =>
                        {
                            pbDownloadProgress.Value = 100;
                            tbDownloadStatus.Text = "Failed";
                            tbDownloadStatus.ToolTip = _strDownloadResponse;
                            pbDownloadProgress.Foreground = Brushes.Red;
                            m_downloadStatus = FileDownloadStatus.FAILED;
                            lbSize.Text = "";
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "DownloadECMDoc", ex.Message, LogType.ERROR);
            }
            finally
            {
                // Also runs after an exception, which is only logged, so the slot is given back
                // while the row keeps its last status.
                Interlocked.Decrement(ref N_ACTIVE_DOWNLOADS);
                s_downloadSlots.Release();
            }
        }

        /// <summary>
        /// A negative size leaves the size label unchanged. For example, (40, -1) only moves the
        /// bar and shows '40 %', while (100, 2048) marks the row DOWNLOADED, turns the name into a
        /// folder link, hides the percentage text and shows the open button.
        /// </summary>
        private void UpdateProgressBar(int progressPercentage, long fileSize)
        {
            try
            {
                lock (uiThreadLock)
                {
                    parentGrid.Dispatcher.Invoke((Action)(() =>
                    {
                        pbDownloadProgress.Value = (double)progressPercentage;
                        tbDownloadStatus.Text = progressPercentage + " %";
                        // Can run twice, once from the DAL's final callback and once from
                        // DownloadECMDoc; each run rebuilds the same link.
                        if (progressPercentage == 100)
                        {
                            m_downloadStatus = FileDownloadStatus.DOWNLOADED;
                            Hyperlink link = new Hyperlink(new Run(m_strFileName));
                            link.Click += new RoutedEventHandler(DownloadDirNameHyperlink_Click);
                            lbFileName.Content = link;
                            tbDownloadStatus.Text = "";
                            tbDownloadStatus.Visibility = Visibility.Hidden;
                            btnOpenModel.Visibility = Visibility.Visible;
                        }
                        if (fileSize > -1)
                        {
                            string sFilesize = UtilityFunctions.convertSizeToString(fileSize);
                            lbSize.Text = sFilesize;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "UpdateProgressBar", ex.Message, LogType.ERROR);
            }
        }

        private void SylaRoUploadPlaceHperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String result = "";
                String errType = "";
                String errMsg = "";
                String jspURL = "";

                // Looks up the item by the document's objectOraseq, using the stored credentials
                // and the BIM document type.
                jspURL = m_objDAL.GetPMItemJSPURL(ConfigurationHandler.userName, ConfigurationHandler.password, ConfigurationHandler.DOCTYPE_BIM,
                                                        m_ecmDoc.objectOraseq, out result, out errType, out errMsg);
                // Called whatever the result, with whatever URL came back.
                SylaRoNavisworksPlugin.DisplayPMItemInBrowser(jspURL);
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "SylaRoUploadPlaceHperlink_Click", ex.Message, LogType.ERROR);
            }
        }

        private void DownloadDirNameHyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The link exists only after a download thread ran, which needed a non-empty
                // directory, so this guard catches paths that are only whitespace.
                if (string.IsNullOrEmpty(m_strTargetDirectory.Trim())) return;
                openFolder(m_strTargetDirectory);
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "DownloadDirNameHyperlink_Click", ex.Message, LogType.ERROR);
            }
        }

        private void openFolder(string _strFolderPath)
        {
            try
            {
                _strFolderPath = _strFolderPath.Trim();
                // Explorer opens first and the file is checked afterwards, so a missing file's
                // message appears over an already opened folder.
                if (!string.IsNullOrEmpty(_strFolderPath) && Directory.Exists(_strFolderPath))
                {
                    Process.Start("explorer.exe", _strFolderPath);
                    string modelFilePath = Path.Combine(m_strFullFilePath, UtilityFunctions.SanitizeFileName(m_ecmDoc.fullName));
                    if (!File.Exists(modelFilePath))
                    {
                        MessageBox.Show("The file is either renamed, moved or deleted '"+ m_ecmDoc.fullName +"'", "Open Folder");
                    }
                }
                else
                {
                    // GetDirectoryName drops the last segment, so the message names the parent
                    // folder; for 'C:\Models\Site' it shows 'C:\Models'.
                    MessageBox.Show("Could not find the file's location '" + Path.GetDirectoryName(_strFolderPath) + "'", "Open Folder");
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "openFolder", ex.Message, LogType.ERROR);
            }
        }

        private void btnOpenModel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Built the same way as in UserControl_Loaded, so a file renamed or moved since
                // the download is reported as not found.
                string modelFile = Path.Combine(m_strFullFilePath, UtilityFunctions.SanitizeFileName(m_ecmDoc.fullName));
                if (!string.IsNullOrEmpty(modelFile) && File.Exists(modelFile))
                {
                    Autodesk.Navisworks.Api.Document doc = null;
                    doc = Application.ActiveDocument;
                    if (doc != null)
                    {
                        doc.OpenFile(modelFile);
                    }
                }
                else
                {
                    MessageBox.Show("Could not find the file '" + Path.GetFileNameWithoutExtension(modelFile) + "'", "Open in Navisworks");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "btnOpenModel_Click", ex.Message, LogType.ERROR);
            }
        }
    }
}
