/*
 * Shows one file queued for upload to a server project as a row control, and runs that upload off
 * the UI thread when its start button is clicked. The click handler takes a slot in the shared
 * static counter, switches the row to its busy look and starts a BackgroundWorker. The worker's
 * DoWork handler asks the data layer whether a document with the row's edited title already exists
 * in the project. Depending on the answer it uploads as a new document, asks the user whether to
 * upload a revision, or, when the lookup gives nothing usable, asks whether to upload as new
 * anyway. Each outcome updates the row through the dispatcher and gives back the slot. A finished
 * row then offers a link to the file's folder and a button that opens the file in the active
 * Navisworks document.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Navisworks.Api;
using Application = Autodesk.Navisworks.Api.Application;
using UtilityClass;
using System.Diagnostics;
using System.IO;
using System.Windows.Documents;
using System.Xml.Linq;
using FenriZo;
using Path = System.IO.Path;
using System.Runtime.Remoting.Messaging;

namespace FenriZo
{
    public partial class FileUpload_UC : UserControl
    {
        /// <summary>
        /// Lifecycle states of one row's upload; the constructor starts every row at PENDING.
        /// </summary>
        public enum FileUploadStatus
        {
            PENDING, UPLOADING, UPLOADED, FAILED
        }

        /// <summary>
        /// Records which kind of upload call was made: NONE until beginUploadProcedure gets a
        /// response back, then NEW or REVISION, set whatever result the server reported.
        /// </summary>
        public enum FileUploadedAs
        {
            NONE, NEW, REVISION
        }

        #region OBJECTS & VARIABLES
        private string m_strFileName;
        private string m_strFullFilePath;
        private double m_nBytesUploaded;
        private string m_strOriginalFileName;
        private bool m_bIsPresentOnServer;
        private int m_nServerRevisionNumber;

        private double m_nBytesRemaining;
        private int m_nPercentageCompleted;
        private DateTime m_dtStartTime;
        private TimeSpan m_tTimeLapsed;
        /// <summary>
        /// Shared by every row. btnStartUpload_Click increments it, and each path out of
        /// beginUploadProcedure decrements it once, so it counts uploads started but not yet
        /// finished.
        /// </summary>
        public static int N_ACTIVE_UPLOADS = 0;
        /// <summary>
        /// With a limit of 1 only one row can upload at a time; btnStartUpload_Click refuses a
        /// start while the counter equals this value.
        /// </summary>
        public const int MAX_CONCURRENT_UPLOAD_LIMIT = 1;
        private FileUploadStatus m_uploadStatus;
        private FileUploadedAs m_fileUploadedAs;

        /// <summary>
        /// Target project. Its ID is sent as a string with the presence lookup and with both upload
        /// calls, so an upload needs a non-null project from the constructor.
        /// </summary>
        private Project m_uploadToProj;
        /// <summary>
        /// Only DoWork is wired. That handler is async, so the rest of the upload continues on a
        /// thread-pool thread after its first await, and every UI change therefore goes through
        /// Dispatcher.Invoke.
        /// </summary>
        private BackgroundWorker m_bgWorker;
        /// <summary>
        /// Data access object created per row; it performs the document-ID lookup and both kinds of
        /// upload.
        /// </summary>
        private DMRepoDAL m_objDAL = null;

        public string FileName
        {
            get { return m_strFileName; }
        }

        #endregion OBJECTS & VARIABLES

        #region CONSTRUCTORS
        /// <summary>
        /// Builds one row from a full file path and a target project. The name label shows the name
        /// without extension and the path label shows the directory, e.g. C:\Models\Tower.nwd gives
        /// Tower and C:\Models. An empty path leaves the name fields null, and a null project
        /// leaves m_uploadToProj unset.
        /// </summary>
        public FileUpload_UC(string _strFilePath, Project _project)
        {
            InitializeComponent();
          

            m_bgWorker = new BackgroundWorker();
            m_bgWorker.DoWork += beginUploadProcedure;
            m_bgWorker.WorkerReportsProgress = true;
            m_bgWorker.WorkerSupportsCancellation = true;
            
            m_uploadStatus = FileUploadStatus.PENDING;
            m_fileUploadedAs = FileUploadedAs.NONE;
            m_bIsPresentOnServer = false;

            m_objDAL = new DMRepoDAL();
            if (!string.IsNullOrEmpty(_strFilePath))
            {
                m_strFullFilePath = _strFilePath;
                m_strFileName = Path.GetFileNameWithoutExtension(m_strFullFilePath);
                // Kept apart from the editable label so btnRestoreOriginalName_Click can put the
                // name back after the user edits the title.
                m_strOriginalFileName = m_strFileName;
                lbFileName.Text = m_strFileName;
                lbFileName.ToolTip = m_strFileName;
                lbFilePath.Text = Path.GetDirectoryName(m_strFullFilePath);
                lbFilePath.ToolTip = lbFilePath.Text;
            }

            if (_project != null)
            {
                m_uploadToProj = _project;
                lbProject.Text = "Project: " + m_uploadToProj.Text;
                lbProject.ToolTip = m_uploadToProj.Text;
            }
        } 
        #endregion CONSTRUCTORS

        #region METHODS

        public delegate void UpdateProgress(int percentProgress);
        private Action<int, int> _updateProgressCallback;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Runs as the worker's DoWork handler. The trimmed title from lbFileName is the document
        /// ID for both the lookup and a new upload, while the bytes come from m_strFullFilePath. A
        /// renamed title therefore uploads the same file under a different ID.
        /// </summary>
        private async void beginUploadProcedure(object sender, DoWorkEventArgs e)
        {
            try
            {
                string _pmdID = "";
                // Controls belong to the UI thread, so the title is read and the bar set to
                // indeterminate inside a blocking Invoke; _pmdID is filled before the next line
                // runs.
                Dispatcher.Invoke(() =>
                {
                    pbUploadProgress.IsIndeterminate = true;
                    _pmdID = lbFileName.Text.Trim();
                });
                
                string statusCode = "", statusMessage = "";
                // Wraps the ID in the request XML, e.g. Tower gives
                // <DOC_DATA><DOC_INFO><DOC_ID>Tower</DOC_ID></DOC_INFO></DOC_DATA>.
                XElement xmlDocId = CreateDocIdXml(_pmdID);
                // Keyed by document ID. As read below, Item1 says whether the ID exists, Item2 is
                // the existing document's object sequence, Item3 its current revision number as
                // text and Item4 its full name.
                Dictionary<string, Tuple<bool, string, string, string>> dictOFMDocsPresenceOnServer = m_objDAL.getDocIdStatusV2(ConfigurationHandler.userName, ConfigurationHandler.password, Convert.ToString(m_uploadToProj.ID), xmlDocId, out statusCode, out statusMessage, ConfigurationHandler.DOCTYPE_BIM);
                // A null or empty dictionary, or a null entry, sends control to the else branch
                // that offers a new upload. A dictionary lacking the key makes the indexer throw,
                // which the outer catch logs.
                if (dictOFMDocsPresenceOnServer != null && dictOFMDocsPresenceOnServer.Count > 0 && dictOFMDocsPresenceOnServer[_pmdID] != null)
                {
                    m_bIsPresentOnServer = dictOFMDocsPresenceOnServer[_pmdID].Item1;
                    if (!m_bIsPresentOnServer)
                    {
                        //upload as New
                        Dictionary<string, string> _dictResponse = new Dictionary<string, string>();
                        _updateProgressCallback = UpdateUploadProgress;
                        // The method yields here and resumes once the upload completes; the
                        // response is read through its result and resultMessage keys.
                        _dictResponse = await m_objDAL.uploadECMCDocumentNew(m_strFullFilePath, Convert.ToString(m_uploadToProj.ID), ConfigurationHandler.DOCTYPE_BIM, _pmdID, false);

                        // Set before the result is checked, so a failed upload still records NEW.
                        m_fileUploadedAs = FileUploadedAs.NEW;
                        // Finished look: the bar is full, the status text comes from the server,
                        // and the name and bar move to column 3 spanning 13. The icon depends on
                        // whether result is exactly Success; anything else paints the bar and
                        // status red and puts the server message in the tooltip.
                        Dispatcher.Invoke(() =>
                        {
                            pbUploadProgress.IsIndeterminate = false;
                            pbUploadProgress.Value = 100.0;
                            lbUploadStatus.Visibility = System.Windows.Visibility.Visible;
                            lbUploadStatus.Text = _dictResponse["result"];
                            lbUploadStatus.ToolTip = _dictResponse["resultMessage"];
                            lbFileName.SetValue(Grid.ColumnProperty, 3);
                            pbUploadProgress.SetValue(Grid.ColumnProperty, 3);
                            lbFileName.SetValue(Grid.ColumnSpanProperty, 13);
                            pbUploadProgress.SetValue(Grid.ColumnSpanProperty, 13);
                            imgfileUploadedAs.Visibility = System.Windows.Visibility.Visible;
                            if (_dictResponse["result"] == "Success")
                            {
                                imgfileUploadedAs.Source = (ImageSource)Resources["rsImg_new"];
                                imgfileUploadedAs.ToolTip = "Uploaded as a new document";
                            }

                            else
                            {
                                pbUploadProgress.Foreground = Brushes.Red;
                                lbUploadStatus.Foreground = Brushes.Red;
                                imgfileUploadedAs.Source = (ImageSource)Resources["rsImg_err"];
                                imgfileUploadedAs.ToolTip = "Failed to upload";
                                lbUploadStatus.ToolTip = "Failed to upload" + "\n\n" + _dictResponse["resultMessage"];
                            }

                            // The plain name label is swapped for a hyperlink showing the original
                            // file name, which opens the file's folder. The open-model button also
                            // appears, for success and failure alike.
                            Run runObj = new Run(m_strFileName);
                            Hyperlink link = new Hyperlink(runObj);
                            link.Click += DownloadDirNameHyperlink_Click;
                            hlFileName.Content = link;
                            lbFileName.Visibility = System.Windows.Visibility.Hidden;
                            hlFileName.Visibility = System.Windows.Visibility.Visible;
                            btnOpenModel.Visibility = System.Windows.Visibility.Visible;
                        });

                        // Gives back the upload slot taken in btnStartUpload_Click.
                        N_ACTIVE_UPLOADS--;
                    }
                    else
                    {
                        //upload as Revision
                        ECMDocument _ecmDoc = new ECMDocument();
                        // The existing document is identified by its object sequence, which is
                        // what the revision upload below is sent.
                        _ecmDoc.objectOraseq = dictOFMDocsPresenceOnServer[_pmdID].Item2;
                        // Next revision is the server's number plus one, e.g. "3" becomes "4";
                        // non-numeric text throws FormatException into the outer catch.
                        _ecmDoc.revNo = Convert.ToString(Convert.ToInt32(dictOFMDocsPresenceOnServer[_pmdID].Item3) + 1);
                        _ecmDoc.fullName = dictOFMDocsPresenceOnServer[_pmdID].Item4;
                        // Convert.ToInt16 throws OverflowException for values outside -32768 to
                        // 32767, which the outer catch also handles.
                        m_nServerRevisionNumber = Convert.ToInt16(dictOFMDocsPresenceOnServer[_pmdID].Item3);

                        // The prompt must run on the UI thread. Invoke blocks the worker only
                        // until the delegate's first await. After a Yes, the revision upload and
                        // the slot release therefore continue inside this delegate, not in the
                        // worker method.
                        Dispatcher.Invoke(new Action(async () =>
                        {
                            // What this async delegate throws after its await would reach the UI
                            // thread past the worker's catch, so it is caught here.
                            try
                            {
                                if (MessageBox.Show("File with same name already exists on the Server. Do you wish to upload it as a revision?", "Upload", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    //upload revision here
                                    Dictionary<string, string> _dictResponseRev = new Dictionary<string, string>();
                                    // Sent with the project ID and the existing object sequence
                                    // instead of a document ID; the response uses the same result
                                    // and resultMessage keys as a new upload.
                                    _dictResponseRev = await m_objDAL.UploadECMDocumentRevision(m_strFullFilePath, m_uploadToProj.ID.ToString(), _ecmDoc.objectOraseq, ConfigurationHandler.DOCTYPE_BIM, false);

                                    m_fileUploadedAs = FileUploadedAs.REVISION;
                                    Dispatcher.Invoke(() =>
                                    {
                                        pbUploadProgress.IsIndeterminate = false;
                                        pbUploadProgress.Value = 100.0;
                                        lbUploadStatus.Visibility = System.Windows.Visibility.Visible;
                                        lbUploadStatus.Text = _dictResponseRev["result"];
                                        lbUploadStatus.ToolTip = _dictResponseRev["resultMessage"];
                                        lbFileName.SetValue(Grid.ColumnProperty, 3);
                                        pbUploadProgress.SetValue(Grid.ColumnProperty, 3);
                                        lbFileName.SetValue(Grid.ColumnSpanProperty, 13);
                                        pbUploadProgress.SetValue(Grid.ColumnSpanProperty, 13);
                                        imgfileUploadedAs.Visibility = System.Windows.Visibility.Visible;
                                        // Success shows the revision icon; any other result gets
                                        // the same red error styling as a failed new upload.
                                        if (_dictResponseRev["result"] == "Success")
                                        {
                                            imgfileUploadedAs.Source = (ImageSource)Resources["rsImg_rev"];
                                            imgfileUploadedAs.ToolTip = "Uploaded as a revision";
                                        }

                                        else
                                        {
                                            pbUploadProgress.Foreground = Brushes.Red;
                                            lbUploadStatus.Foreground = Brushes.Red;
                                            imgfileUploadedAs.Source = (ImageSource)Resources["rsImg_err"];
                                            imgfileUploadedAs.ToolTip = "Failed to upload";
                                            lbUploadStatus.ToolTip = "Failed to upload" + "\n\n" + _dictResponseRev["resultMessage"];
                                        }

                                        Run runObj = new Run(m_strFileName);
                                        Hyperlink link = new Hyperlink(runObj);
                                        link.Click += DownloadDirNameHyperlink_Click;
                                        hlFileName.Content = link;
                                        lbFileName.Visibility = System.Windows.Visibility.Hidden;
                                        hlFileName.Visibility = System.Windows.Visibility.Visible;
                                        btnOpenModel.Visibility = System.Windows.Visibility.Visible;
                                    });
                                    // Released here because the worker method does not decrement
                                    // the counter for the revision branch.
                                    N_ACTIVE_UPLOADS--;
                                }

                                else
                                {

                                    // No puts the row back in its editable pre-upload state: thin
                                    // border, normal weight, span 7, hidden bar, and visible,
                                    // enabled buttons. This reverses btnStartUpload_Click so the
                                    // user can change the title and start again.
                                    Dispatcher.Invoke(() =>
                                    {

                                        pbUploadProgress.IsIndeterminate = false;
                                        lbFileName.SetValue(Border.BorderThicknessProperty, new Thickness(0.5, 0.5, 0.5, 0.5));
                                        lbFileName.FontWeight = FontWeights.Normal;
                                        lbFileName.SetValue(Grid.ColumnSpanProperty, 7);
                                        pbUploadProgress.SetValue(Grid.ColumnSpanProperty, 7);
                                        pbUploadProgress.Visibility = System.Windows.Visibility.Hidden;
                                        btnStartUpload.Visibility = System.Windows.Visibility.Visible;
                                        btnRemove.Visibility = System.Windows.Visibility.Visible;
                                        btnRestoreOriginalName.Visibility = System.Windows.Visibility.Visible;
                                        lbFileName.IsEnabled = true;
                                        btnStartUpload.IsEnabled = true;

                                    });

                                    // Declining must also give back the slot, otherwise no row
                                    // could start another upload.
                                    N_ACTIVE_UPLOADS--;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteLog("FileUpload_UC", "worker_UploadFile", ex.Message, LogType.Error);
                                N_ACTIVE_UPLOADS--;
                            }
                        }));
                    }
                }
                else
                {
                    // Reached when the lookup returned nothing usable; the document is treated as
                    // absent and the user decides whether to upload it as new.
                    m_bIsPresentOnServer = false;
                    //upload as New - If there is a failure in checking if document exist on Server
                    // Asked on the UI thread, like the revision prompt.
                    if (Dispatcher.Invoke(() => MessageBox.Show("Tried but failed to check any revisions on Server. Will now attempt to upload as a New document on SylaRo. Want to continue?", "Upload", MessageBoxButton.YesNo)) == MessageBoxResult.Yes)
                    {
                        Dictionary<string, string> _dictResponse = new Dictionary<string, string>();
                        _updateProgressCallback = UpdateUploadProgress;
                        // Same call and arguments as the first new-upload branch.
                        _dictResponse = await m_objDAL.uploadECMCDocumentNew(m_strFullFilePath, Convert.ToString(m_uploadToProj.ID), ConfigurationHandler.DOCTYPE_BIM, _pmdID, false);
                        m_fileUploadedAs = FileUploadedAs.NEW;
                        // Same finished look, icon choice and hyperlink as the first new-upload
                        // branch.
                        Dispatcher.Invoke(() =>
                        {
                            pbUploadProgress.IsIndeterminate = false;
                            pbUploadProgress.Value = 100.0;
                            lbUploadStatus.Visibility = System.Windows.Visibility.Visible;
                            lbUploadStatus.Text = _dictResponse["result"];
                            lbUploadStatus.ToolTip = _dictResponse["resultMessage"];
                            lbFileName.SetValue(Grid.ColumnProperty, 3);
                            pbUploadProgress.SetValue(Grid.ColumnProperty, 3);
                            lbFileName.SetValue(Grid.ColumnSpanProperty, 13);
                            pbUploadProgress.SetValue(Grid.ColumnSpanProperty, 13);
                            imgfileUploadedAs.Visibility = System.Windows.Visibility.Visible;
                            if (_dictResponse["result"] == "Success")
                            {
                                imgfileUploadedAs.Source = (ImageSource)Resources["rsImg_new"];
                                imgfileUploadedAs.ToolTip = "Uploaded as a new document";
                            }
                            else
                            {
                                pbUploadProgress.Foreground = Brushes.Red;
                                lbUploadStatus.Foreground = Brushes.Red;
                                imgfileUploadedAs.Source = (ImageSource)Resources["rsImg_err"];
                                imgfileUploadedAs.ToolTip = "Failed to upload";
                                lbUploadStatus.ToolTip = "Failed to upload" + "\n\n" + _dictResponse["resultMessage"];
                            }
                            
                            Run runObj = new Run(m_strFileName);
                            Hyperlink link = new Hyperlink(runObj);
                            link.Click += DownloadDirNameHyperlink_Click;
                            hlFileName.Content = link;
                            lbFileName.Visibility = System.Windows.Visibility.Hidden;
                            hlFileName.Visibility = System.Windows.Visibility.Visible;
                            btnOpenModel.Visibility = System.Windows.Visibility.Visible;
                        });

                        N_ACTIVE_UPLOADS--;

                    }

                    else
                    {
                        // Declining restores the editable row, as in the revision prompt's No
                        // branch.
                        Dispatcher.Invoke(() =>
                        {
                            pbUploadProgress.IsIndeterminate = false;
                            lbFileName.SetValue(Border.BorderThicknessProperty, new Thickness(0.5, 0.5, 0.5, 0.5));
                            lbFileName.FontWeight = FontWeights.Normal;
                            lbFileName.SetValue(Grid.ColumnSpanProperty, 7);
                            pbUploadProgress.SetValue(Grid.ColumnSpanProperty, 7);
                            pbUploadProgress.Visibility = System.Windows.Visibility.Hidden;
                            btnStartUpload.Visibility = System.Windows.Visibility.Visible;
                            btnRemove.Visibility = System.Windows.Visibility.Visible;
                            btnRestoreOriginalName.Visibility = System.Windows.Visibility.Visible;
                            lbFileName.IsEnabled = true;
                            btnStartUpload.IsEnabled = true;

                        });

                        N_ACTIVE_UPLOADS--;
                    }

                }
       

            }
            catch (Exception ex)
            {
                // Any exception raised outside the revision delegate ends up here. The slot is
                // released so other rows can still start, but the catch changes no controls.
                Log.WriteLog("FileUpload_UC", "worker_UploadFile", ex.Message, LogType.Error);
                N_ACTIVE_UPLOADS--;
            }
        }

        /// <summary>
        /// Starts one upload. The checks run before the slot is taken, so a blank title or a full
        /// limit leaves the counter unchanged. E.g. with the counter at 0 a click raises it to 1,
        /// and a click on another row then finds 1 equal to the limit and is refused.
        /// </summary>
        private void btnStartUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(lbFileName.Text))
                {
                    MessageBox.Show("Title can't be left blank", "Upload");
                    return;
                }
                if (N_ACTIVE_UPLOADS == MAX_CONCURRENT_UPLOAD_LIMIT)
                {
                    MessageBox.Show("Please wait for the current upload(s) to finish", "Upload");
                    return;
                }

                N_ACTIVE_UPLOADS++;

                // Busy look: the name becomes a bold, borderless, disabled label spanning 13
                // columns above the visible bar. The start, remove and restore buttons are hidden
                // so the row cannot be removed or restarted mid-upload.
                lbFileName.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 0));
                lbFileName.Style = null;
                lbFileName.FontWeight = FontWeights.Bold;
                lbFileName.SetValue(Grid.ColumnSpanProperty, 13);
                pbUploadProgress.SetValue(Grid.ColumnSpanProperty, 13);
                pbUploadProgress.Visibility = System.Windows.Visibility.Visible;
                btnStartUpload.Visibility = System.Windows.Visibility.Hidden;
                btnRemove.Visibility = System.Windows.Visibility.Hidden;
                btnRestoreOriginalName.Visibility = System.Windows.Visibility.Hidden;
                lbFileName.IsEnabled = false;
                btnStartUpload.IsEnabled = false;
                               
                // beginUploadProcedure then runs on a worker thread and is responsible for
                // decrementing the counter taken above.
                m_bgWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload_UC", "worker_UploadFile", ex.Message, LogType.Error);
            }
           
        }

        private void UpdateUploadProgress(int index, int progress)
        {
        }

        #region HELPER METHODS
        /// <summary>
        /// Builds the single-ID request XML shown at its call site; on any exception it logs and
        /// returns null.
        /// </summary>
        private static XElement CreateDocIdXml(string _pmdID)
        {
            try
            {
                XElement xmlDoc = XElement.Parse(@"<DOC_DATA></DOC_DATA>");
                xmlDoc.Add(new XElement("DOC_INFO", new XElement("DOC_ID", _pmdID)));
                return xmlDoc;
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload_UC", "CreateDocIdXml", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.Error);
                return null;
            }
        }
        /// <summary>
        /// Walks up the visual tree one parent at a time by recursion and returns the first
        /// ancestor of type T, never the element itself. It returns null at the root or on an
        /// exception.
        /// </summary>
        private static T FindParent<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            try
            {
                var parent = VisualTreeHelper.GetParent(dependencyObject);
                if (parent == null)
                {
                    return null;
                }
                var parentT = parent as T;
                return parentT ?? FindParent<T>(parent);
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload_UC", "FindParent", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.Error);
                return null;
            }
        }
        #endregion

        #region CONTROLS EVENTS

        /// <summary>
        /// Removes this row from its list. Starting from the clicked button it finds the enclosing
        /// FileUpload_UC, then the nearest StackPanel above that, and removes the control from that
        /// panel's Children. If either search finds nothing, nothing is removed.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                var _parent = FileUpload_UC.FindParent<FileUpload_UC>(btn);
                if (_parent != null)
                {
                    var panelElement = FileUpload_UC.FindParent<StackPanel>(_parent);
                    if (panelElement != null)
                        panelElement.Children.Remove(_parent);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload_UC", "btnRemove_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.Error);

            }
        }

        /// <summary>
        /// Undoes title edits by putting back the trimmed name taken from the file path in the
        /// constructor; with no original name the label is left as it is.
        /// </summary>
        private void btnRestoreOriginalName_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(m_strOriginalFileName))
                    lbFileName.Text = m_strOriginalFileName.Trim();

            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload_UC", "btnRestoreOriginalName_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.Error);
            }
        }

        /// <summary>
        /// Click handler of the post-upload hyperlink; it opens the directory shown in lbFilePath
        /// and does nothing when that text is blank.
        /// </summary>
        private void DownloadDirNameHyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(lbFilePath.Text.Trim()))
                    return;
                openFolder(lbFilePath.Text); 
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "DownloadDirNameHyperlink_Click", ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Opens the folder in Explorer when it exists, then warns separately if the uploaded file
        /// is no longer at its original path. A missing folder only shows a message.
        /// </summary>
        private void openFolder(string _strFolderPath)
        {
            try
            {
                _strFolderPath = _strFolderPath.Trim();
                if (!string.IsNullOrEmpty(_strFolderPath) && Directory.Exists(_strFolderPath))
                {
                    Process.Start("explorer.exe", _strFolderPath);
                    if (!File.Exists(m_strFullFilePath))
                    {
                        MessageBox.Show("The file is either renamed, moved or deleted '" + Path.GetFileNameWithoutExtension(m_strFullFilePath) + "'", "Open Folder");
                    }
                }
                else
                {
                    MessageBox.Show("Could not find the file's location '" + _strFolderPath + "'", "Open Folder");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "openFolder", ex.Message, LogType.Error);
            }
        }
        #endregion

        /// <summary>
        /// Loads the row's file into the active Navisworks document through Document.OpenFile. With
        /// no active document nothing happens, and a missing or empty path shows a message instead.
        /// </summary>
        private void btnOpenModel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string _strFilePath = m_strFullFilePath;
                if (!string.IsNullOrEmpty(_strFilePath) && File.Exists(_strFilePath))
                {
                    Document activeDoc = null;

                    activeDoc = Application.ActiveDocument;
                    if (activeDoc != null)
                    {
                        activeDoc.OpenFile(_strFilePath);
                    }
                }
                else
                {
                    MessageBox.Show("Could not find the file '" + Path.GetFileNameWithoutExtension(_strFilePath) + "'", "Open in Navisworks");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", "btnOpenModel_Click", ex.Message, LogType.Error);
            }
        }

        #endregion METHODS
    }
}
