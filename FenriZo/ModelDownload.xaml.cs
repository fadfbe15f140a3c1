/*
 * Shows a WPF window for browsing a remote document repository as a tree of projects, their BIM
 * documents and each document's revisions, and for downloading a selected document into a folder.
 * Projects load after the first render, and expanding a node loads its children. Every load runs
 * on the BackgroundWorker of a ProgressBar window held in m_formProgressBar, and tree changes go
 * back to the UI thread through Dispatcher.Invoke. A new load is refused while that worker is
 * busy. A keyword search hides tree items that don't match and then makes the ancestors of matches
 * visible again. Closing the window only hides it, so its tree, folder choice and download panels
 * remain for the next time it is shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using UtilityClass;
using Microsoft.Win32;
using System.IO;
using System.ComponentModel;
using System.Threading.Tasks;
using Navis = Autodesk.Navisworks.Api;
using DataTool = Autodesk.Navisworks.Api.DataTools;
using DocumentParts = Autodesk.Navisworks.Api.DocumentParts;
using Autodesk.Navisworks.Api.DocumentParts;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for ModelDownload.xaml
    /// </summary>
    public partial class ModelDownload : Window
    {

        /// <summary>
        /// Data-access object for every server call in this window. The background workers call it
        /// off the UI thread.
        /// </summary>
        private  DMRepoDAL m_dal;
        /// <summary>
        /// Progress window of the most recent background load. It is replaced on each load, and its
        /// BgWorker.IsBusy is the guard that keeps two loads from overlapping.
        /// </summary>
        private ProgressBar m_formProgressBar;
        /// <summary>
        /// Tree items matched by the current search. filterRecursive fills it on the UI thread, and
        /// filterProjectsLocally then walks it to make each match's ancestors visible. It is
        /// cleared at the start of every search.
        /// </summary>
        private List<TreeViewItem> filterQualifyingTreeViewItems = new List<TreeViewItem>();
        private FileUpload m_objFileUploadWindow = null;
        /// <summary>
        /// Set only here in the constructor, so the connected or disconnected display in
        /// setDisplayNameForConnectedServer always reflects this value.
        /// </summary>
        private string m_strAuthenticationResult; // success|failure
        /// <summary>
        /// Folder used when "use recent directory" is checked. It stays null until it is restored
        /// from configuration on first render or set by a download.
        /// </summary>
        private string m_strFolderSelectedForDownload = null;
        /// <summary>
        /// Server display name at the last refresh. reviewSelectedServer compares it with the
        /// current configuration to decide whether the project list must be reloaded.
        /// </summary>
        private string m_strSelectedServerURL = "";

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        public ModelDownload(string _strAuthenticationResult)
        {
            // Lets this WPF window receive keyboard input when it is shown modelessly from a
            // Windows Forms host. It is called before InitializeComponent and before the window is
            // shown.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
            m_strAuthenticationResult = _strAuthenticationResult;
            m_dal = new DMRepoDAL();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // WPF throws if a window's visibility changes while it is closing, so Hide is
                // queued to run after this handler returns. The cancelled close becomes a hide.
                // This also applies to the Close call in GetProjects after a failed fetch.
                Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate {
                        Hide();
                        return null;
                    }), null
                );
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Attached only to project items in GetProjects, but Expanded is a routed event that
        /// bubbles up. Expanding a document under a project therefore also arrives here, and
        /// e.OriginalSource tells which item actually expanded. Children are fetched again on every
        /// expansion, not just the first one.
        /// </summary>
        private void ProjectTreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // While another load runs, the node still expands but keeps showing only its
            // placeholder child.
            if(m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
            {
                MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                return;
            }

            TreeViewItem tviSender = (TreeViewItem)e.OriginalSource;
            // This is an exact type comparison, so only items whose runtime type is exactly
            // ProjectTreeViewItem take this branch.
            if(tviSender.GetType() == typeof(ProjectTreeViewItem))
            {
                ProjectTreeViewItem projTreeViewItem = e.OriginalSource as ProjectTreeViewItem;
                if (projTreeViewItem != null)
                {
                    m_formProgressBar = new ProgressBar();
                    m_formProgressBar.Owner = this;
                    m_formProgressBar.LabelMsg.Content = "Loading Models";
                    // The DoWork handler has to be attached before RunWorkerAsync. The expanded
                    // item is passed as the worker argument.
                    m_formProgressBar.BgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_FetchDocumentsForProjectForDocumentType);
                    m_formProgressBar.Show();
                    m_formProgressBar.BgWorker.RunWorkerAsync(projTreeViewItem);
                }
            }
            else if (tviSender.GetType() == typeof(ECMDocumentTreeViewItem))
            {
                ECMDocumentTreeViewItem ecmDocTreeViewItem = e.OriginalSource as ECMDocumentTreeViewItem;
                if (ecmDocTreeViewItem != null)
                {
                    m_formProgressBar = new ProgressBar();
                    m_formProgressBar.Owner = this;
                    m_formProgressBar.LabelMsg.Content = "Loading Revisions";
                    m_formProgressBar.BgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_FetchRevisionsForDocument);
                    m_formProgressBar.Show();
                    // Only document items that were given a placeholder can be expanded, which
                    // GetDocumentsForProjectForDocumentType does when revCount is above 1.
                    m_formProgressBar.BgWorker.RunWorkerAsync(ecmDocTreeViewItem);
                }
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // Called before the name is recorded, so the header shows the server that the
                // project list is loaded from.
                setDisplayNameForConnectedServer();        
                m_strSelectedServerURL = ConfigurationHandler.serverDisplayName;

                // Returns as soon as the worker starts. The projects appear later, when
                // worker_FetchProjects finishes.
                GetProjectsList();

                //set last file download directory
                try
                {
                    //load last directory if exists
                    string lastDirectoryForDownload = ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.LAST_FOLDER_MODEL_DOWNLOAD);
                    // The saved folder is restored only if it still exists on disk. Otherwise the
                    // recent-folder checkbox is unchecked and disabled, so btnDownload_Click
                    // always asks for a folder.
                    if (!string.IsNullOrEmpty(lastDirectoryForDownload) && System.IO.Directory.Exists(lastDirectoryForDownload))
                    {
                        Run runDownloadDir = new Run(lastDirectoryForDownload);
                        System.Windows.Documents.Hyperlink hyperLinkDownloadDir = new System.Windows.Documents.Hyperlink(runDownloadDir);
                        hyperLinkDownloadDir.Click += new RoutedEventHandler(DownloadDirNameHyperlink_Click);
                        lbLastFolderForDownload.Content = hyperLinkDownloadDir;
                        lbLastFolderForDownload.IsEnabled = true;
                        m_strFolderSelectedForDownload = lastDirectoryForDownload;
                        cbUseRecentDirectoryForDownload.IsEnabled = true;
                    }
                    else
                    {
                        cbUseRecentDirectoryForDownload.IsChecked = false;
                        cbUseRecentDirectoryForDownload.IsEnabled = false;
                        lbLastFolderForDownload.Content = "No information available";
                        lbLastFolderForDownload.ToolTip = "No information available";
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It fetches BIM-type document metadata for the project's ID,
        /// then replaces the project's children on the UI thread. The children are cleared even
        /// when authentication fails, which removes the placeholder and leaves the project empty.
        /// </summary>
        private void GetDocumentsForProjectForDocumentType(ProjectTreeViewItem _selectedProjTreeViewItem)
        {
            try
            {
                string strDocumentType = ConfigurationHandler.DOCTYPE_BIM;
                string strAuthenticationResult = "", strAuthenticationMessage = "", strAuthenticationLog = "";

                List<ECMDocument> docsList = m_dal.getECMDocsMetadata(ConfigurationHandler.userName, ConfigurationHandler.password, strDocumentType, _selectedProjTreeViewItem.Project.ID.ToString(), out strAuthenticationResult, out strAuthenticationMessage, out strAuthenticationLog);
                this.Dispatcher.Invoke(() =>
                {
                    // Clearing first removes the placeholder and any documents from an earlier
                    // expansion, so repeated expansion does not duplicate children.
                    _selectedProjTreeViewItem.Items.Clear();
                    if (strAuthenticationResult == "success")
                    {
                        foreach (ECMDocument doc in docsList)
                        {
                            ECMDocumentTreeViewItem ecmDocTreeViewItem = new ECMDocumentTreeViewItem(doc);
                            ecmDocTreeViewItem.Header = doc.Title;
                            _selectedProjTreeViewItem.Items.Add(ecmDocTreeViewItem);

                            //load version informtion
                            int revCount = 0;
                            // A document gets a placeholder child only when revCount parses as an
                            // integer above 1. That placeholder is what gives it an expander and
                            // leads to worker_FetchRevisionsForDocument. For example, "3" gets a
                            // placeholder, while "1" or non-numeric text leaves a leaf that can
                            // only be downloaded.
                            if(int.TryParse(doc.revCount, out revCount))
                            {
                                if(revCount>1)
                                {
                                    TreeViewItem dummyTreeViewItem = new TreeViewItem();
                                    ecmDocTreeViewItem.Items.Add(dummyTreeViewItem);
                                }
                            }
                        }
                    }
                });                
            }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, "GetProjectsList", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.SEVERE);

            }
        }

        /// <summary>
        /// Starts the project load in the background. It is called on first render, from the
        /// refresh button and from reviewSelectedServer. If a load is already running, it shows a
        /// message and does nothing.
        /// </summary>
        public void GetProjectsList()
        {
            try
            {
                if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
                {
                    MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                    return;
                }



                m_formProgressBar = new ProgressBar();
                m_formProgressBar.Owner = this;
                m_formProgressBar.LabelMsg.Content = "Loading Projects";
                // worker_FetchProjects runs on the worker thread and closes this progress window
                // when it is done.
                m_formProgressBar.BgWorker.DoWork += new DoWorkEventHandler(worker_FetchProjects);
                m_formProgressBar.Show();
                m_formProgressBar.BgWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It fetches the revision list for the expanded document and,
        /// on success, replaces the document's children with one item per revision. On failure the
        /// placeholder stays in place. The progress window is closed on both the success and
        /// exception paths.
        /// </summary>
        void worker_FetchRevisionsForDocument(object sender, DoWorkEventArgs e)
        {
            try
            {
                ECMDocumentTreeViewItem _selectedDocTVI = (ECMDocumentTreeViewItem)e.Argument;
                if (_selectedDocTVI != null)
                {
                    string result;
                    string message;
                    string log;
                    List<ECMDocument> docRevisionList = m_dal.GetECMRevisionList(ConfigurationHandler.userName, ConfigurationHandler.password, _selectedDocTVI.ECMDocument, out result, out message, out log);
                    // Sorts newest first by numeric revision number. For example, "2", "10" and
                    // "1" become 10, 2, 1, whereas a string sort would put "2" before "10". A
                    // revNo that is not an integer makes int.Parse throw, which goes to the catch
                    // below.
                    docRevisionList = docRevisionList.OrderByDescending(x => int.Parse(x.revNo)).ToList();

                    if (result == "success")
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            _selectedDocTVI.Items.Clear();

                            foreach (ECMDocument doc in docRevisionList)
                            {
                                // Revisions use the same item type as documents, so each revision
                                // can be selected and downloaded like a document.
                                ECMDocumentTreeViewItem docTVI = new ECMDocumentTreeViewItem(doc);
                                docTVI.Header = doc.Title + " (Rev " + doc.revNo + ")";

                                _selectedDocTVI.Items.Add(docTVI);
                            }
                        });
                    }
                }
                // The progress window belongs to the UI thread, so it has to be closed and its
                // worker disposed through the dispatcher. This also releases the busy guard for
                // the next load.
                this.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                    m_formProgressBar.BgWorker.Dispose();
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                    m_formProgressBar.BgWorker.Dispose();
                });
                Log.WriteLog(GetType().Name, "worker_FetchProjects", ex.Message, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It hands the expanded project to
        /// GetDocumentsForProjectForDocumentType, which catches its own errors, and then closes the
        /// progress window on the UI thread.
        /// </summary>
        void worker_FetchDocumentsForProjectForDocumentType(object sender, DoWorkEventArgs e)
        {
            try
            {
                ProjectTreeViewItem _selectedPTI = (ProjectTreeViewItem)e.Argument;
                if (_selectedPTI != null)
                    GetDocumentsForProjectForDocumentType(_selectedPTI);

                this.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                    m_formProgressBar.BgWorker.Dispose();
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                    m_formProgressBar.BgWorker.Dispose();
                });
                Log.WriteLog(GetType().Name, "worker_FetchProjects", ex.Message, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It builds the project tree through GetProjects and then
        /// closes the progress window on the UI thread.
        /// </summary>
        void worker_FetchProjects(object sender, DoWorkEventArgs e)
        {

            try
            {
                GetProjects();
                
                this.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                });


            }
            catch (Exception ex)
            {

                this.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                    m_formProgressBar.BgWorker.Dispose();
                });
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Fetches all projects for the configured user and fills the tree, one item per project.
        /// When called from worker_FetchProjects it runs off the UI thread, so the
        /// Dispatcher.Invoke branch does the work. The CheckAccess branch does the same thing when
        /// called on the UI thread.
        /// </summary>
        private void GetProjects()
        {
            try
            {
                string strAuthenticationResult;
                string strAuthenticationMessage;
                string strAuthenticationLog;
                List<Project> projects = m_dal.GetProjectList(ConfigurationHandler.userName, ConfigurationHandler.password, out strAuthenticationResult, out strAuthenticationMessage, out strAuthenticationLog);
                // Projects are sorted by Name, but the headers show Text. A failed fetch stays null
                // for the check below.
                projects = projects?.OrderBy(x => x.Name).ToList();
                if (this.Dispatcher.CheckAccess())
                {
                    // A null list or any result other than "success" counts as a failure. The user
                    // is told, and the window is closed, which Window_Closing turns into a hide.
                    if (projects == null || strAuthenticationResult != "success")
                    {
                        MessageBox.Show("Some problem occurred while fetching projects. Please, try again.");
                        this.Close();
                    }
                    else
                    {
                        // Clearing replaces the whole tree, including any loaded documents and
                        // revisions and any search visibility.
                        tvServerBrowser.Items.Clear();
                        projects = projects.OrderBy(x => x.Name).ToList();
                        foreach (Project proj in projects)
                        {
                            ProjectTreeViewItem projTreeItem = new ProjectTreeViewItem(proj);
                            projTreeItem.Header = proj.Text;
                            tvServerBrowser.Items.Add(projTreeItem);
                            // The empty placeholder gives the project an expander before its
                            // documents are loaded. ProjectTreeViewItem_Expanded replaces it with
                            // the real documents.
                            projTreeItem.Items.Add(new TreeViewItem());
                            projTreeItem.Expanded += new RoutedEventHandler(ProjectTreeViewItem_Expanded);
                        }
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        if (projects == null || strAuthenticationResult != "success")
                        {
                            MessageBox.Show("Some problem occurred while fetching projects. Please, try again.");
                            this.Close();
                        }
                        else
                        {
                            tvServerBrowser.Items.Clear();
                            projects = projects.OrderBy(x => x.Name).ToList();
                            foreach (Project proj in projects)
                            {
                                ProjectTreeViewItem projTreeItem = new ProjectTreeViewItem(proj);
                                projTreeItem.Header = proj.Text;
                                tvServerBrowser.Items.Add(projTreeItem);
                                projTreeItem.Items.Add(new TreeViewItem());

                                projTreeItem.Expanded += new RoutedEventHandler(ProjectTreeViewItem_Expanded);
                            }
                        }
                    });
                }
           }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message, LogType.SEVERE);
            }
        }
    

        private void btnGetProjects_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reloads the whole project tree, subject to the same busy guard as any other
                // load.
                GetProjectsList();
            }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.SEVERE);

            }
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // N_ACTIVE_DOWNLOADS is a static counter on FileDownload_UC. A new download is
                // refused only when it equals exactly 1.
                if(FileDownload_UC.N_ACTIVE_DOWNLOADS  == 1)
                {
                    MessageBox.Show("Please wait for the current downloads to finish", "Download");
                    return;
                }
                string pathToDownload = "";
                //pop up directory path window
                //if use recent path is not selected, ask for folder path for download
                if (cbUseRecentDirectoryForDownload.IsChecked == true && !string.IsNullOrEmpty(m_strFolderSelectedForDownload) && Directory.Exists(m_strFolderSelectedForDownload))
                {
                    pathToDownload = m_strFolderSelectedForDownload;
                }
                else
                {
                    using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
                    {
                        System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();
                        if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                        {
                            pathToDownload = folderBrowserDialog.SelectedPath;
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                // The Download button is enabled only while a document or revision item is
                // selected, so this cast normally succeeds. Only document-type items go further.
                TreeViewItem selectedProjTreeViewItem = (TreeViewItem)tvServerBrowser.SelectedItem;
                if (selectedProjTreeViewItem.GetType() == typeof(ECMDocumentTreeViewItem))
                {
                    ECMDocumentTreeViewItem selectedECMDocTreeViewItem = (ECMDocumentTreeViewItem)selectedProjTreeViewItem;
                    // The target path is the chosen folder combined with the sanitized full name
                    // of the document. For example, folder "D:\Out" and a sanitized name
                    // "Tower.nwd" give "D:\Out\Tower.nwd".
                    String filePath = Path.Combine(pathToDownload, UtilityClass.UtilityFunctions.SanitizeFileName(selectedECMDocTreeViewItem.ECMDocument.fullName));

                    if (File.Exists(filePath))
                    {
                        // Any answer other than Yes leaves the existing file and the saved
                        // settings untouched.
                        if (!(MessageBox.Show("The file " + Path.GetFileName(filePath) + " already exists. Do you want to replace the existing file?", "Download", MessageBoxButton.YesNo) == MessageBoxResult.Yes))
                            return;
                    }

                    // Climbs the visual tree to the owning project. For a revision item this skips
                    // its parent document item and reaches the project two levels up.
                    ItemsControl itemCtrl = GetSelectedTreeViewItemParent(selectedECMDocTreeViewItem);
                    TreeViewItem tviCtrl = itemCtrl as TreeViewItem;

                    Project selectedProj = null;
                    if (tviCtrl.GetType() == typeof(ProjectTreeViewItem))
                    {
                        ProjectTreeViewItem projTVI = tviCtrl as ProjectTreeViewItem;
                        selectedProj = projTVI.Project;
                    }

                    // The folder is remembered only once a download has actually been committed.
                    m_strFolderSelectedForDownload = pathToDownload;

                    FileDownload_UC fUCNew = new FileDownload_UC(selectedECMDocTreeViewItem.ECMDocument, pathToDownload, selectedProj);
                    // The FileDownload_UC handles the download itself. Inserting at index 0 puts
                    // the newest download at the top of the panel.
                    spProgressPanel.Children.Insert(0, fUCNew);

                    UtilityFunctions.saveDirectoryUsedForDownload(m_strFolderSelectedForDownload);
                    UtilityFunctions.saveProjectUsedForUploadDownload(selectedProj);

                    // Shows the new folder as a clickable link and enables the recent-folder
                    // checkbox for the next download.
                    setHyperLinkForDownloadDirectory(m_strFolderSelectedForDownload);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.SEVERE);

            }
        }

        /// <summary>
        /// Enables Download only when the newly selected item's runtime type is exactly
        /// ECMDocumentTreeViewItem, which covers both documents and revisions. Projects and
        /// placeholders disable it.
        /// </summary>
        private void tvServerBrowser_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                TreeViewItem selectedProjTreeViewItem = (TreeViewItem)e.NewValue;
                if (selectedProjTreeViewItem.GetType() == typeof(ECMDocumentTreeViewItem))
                    btnDownload.IsEnabled = true;
                else
                    btnDownload.IsEnabled = false;
            }
            catch (Exception ex)
            {
                Log.WriteLog(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.SEVERE);

            }
        }

        
        /// <summary>
        /// Returns the nearest ProjectTreeViewItem above the item in the visual tree. The loop
        /// stops only at a project item, so the item must be realized in the visual tree somewhere
        /// below a project.
        /// </summary>
        public ItemsControl GetSelectedTreeViewItemParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (!(parent is ProjectTreeViewItem))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as ItemsControl;
        }
        
        private void SearchServerTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter applies the filter, using the trimmed search text. Other keys do
                // nothing.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    filterProjectsLocally(SearchServerTreeView.Text.Trim());
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Filters the tree in two passes on a thread-pool task, doing all UI work through
        /// Dispatcher.Invoke. First, CallRecursive shows matching items, collapses the rest and
        /// records the matches. Then each match's ancestor items are made visible again, so a
        /// matching document under a non-matching project can still be reached. As an async void
        /// method, it catches exceptions rethrown by the await itself.
        /// </summary>
        private async void filterProjectsLocally(string _strKeyword)
        {
            try
            {
                await Task.Run(() =>
                    {
                        //Show loader
                        if (this.Dispatcher.CheckAccess())
                        {
                            //Show loading
                            ShowServerSideLoader("Applying Search Filter");
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                //Show loading
                                ShowServerSideLoader("Applying Search Filter");
                            });
                        }


                        //recursively try to fetch and set visible qualifying TreeViewItems
                        filterQualifyingTreeViewItems.Clear();
                        // Runs synchronously on the UI thread, so filterQualifyingTreeViewItems is
                        // complete before the ancestor pass below.
                        this.Dispatcher.Invoke(() => CallRecursive(tvServerBrowser, _strKeyword));

                        //do set filtered TreeViewItem visibility to visible and search bubbled to TreeView Root
                        if (this.Dispatcher.CheckAccess())
                        {
                            foreach (TreeViewItem tviQualifying in filterQualifyingTreeViewItems)
                            {
                                try
                                {
                                    TreeViewItem tviQualifyingParent = null;

                                    TreeViewItem tviQualify = tviQualifying;
                                    // The first two GetParent calls step past the item's immediate
                                    // visual parent. The loop then climbs until it reaches a
                                    // TreeViewItem, which is the logical parent item, or the
                                    // TreeView root.
                                    DependencyObject parent = VisualTreeHelper.GetParent(tviQualify);
                                    parent = VisualTreeHelper.GetParent(parent);
                                    while (!(parent is TreeViewItem) && !(parent is System.Windows.Controls.TreeView))
                                    {
                                        parent = VisualTreeHelper.GetParent(parent);
                                    }

                                    if (parent is TreeViewItem)
                                    {
                                        tviQualifyingParent = (TreeViewItem)parent;
                                    }
                                    else if (parent is System.Windows.Controls.TreeView)
                                    {
                                        tviQualifyingParent = null;
                                    }

                                    // Walks up one item at a time, making each one visible, until
                                    // the TreeView root is reached. For example, a matching
                                    // revision makes its document visible, then its project, and
                                    // then stops.
                                    while (tviQualifyingParent != null)
                                    {
                                        setTreeViewItemVisibilityToVisible(tviQualifyingParent);

                                        tviQualify = tviQualifyingParent;
                                        parent = VisualTreeHelper.GetParent(tviQualify);
                                        while (!(parent is TreeViewItem) && !(parent is System.Windows.Controls.TreeView))
                                        {
                                            parent = VisualTreeHelper.GetParent(parent);
                                        }

                                        if (parent is TreeViewItem)
                                        {
                                            tviQualifyingParent = (TreeViewItem)parent;
                                        }
                                        else if (parent is System.Windows.Controls.TreeView)
                                        {
                                            tviQualifyingParent = null;
                                        }

                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.WriteLog(this.GetType().Name, "filterProjectsLocally [Inner loop against 'filterQualifyingTreeViewItems']", ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                                }
                            }
                        }
                        else
                        {
                            // This branch is the one taken, since the task body runs off the UI
                            // thread. It repeats the ancestor walk above inside the dispatcher.
                            this.Dispatcher.Invoke(() =>
                            {
                                foreach (TreeViewItem tviQualifying in filterQualifyingTreeViewItems)
                                {
                                    try
                                    {
                                        TreeViewItem tviQualifyingParent = null;

                                        TreeViewItem tviQualify = tviQualifying;
                                        DependencyObject parent = VisualTreeHelper.GetParent(tviQualify);
                                        parent = VisualTreeHelper.GetParent(parent);
                                        while (!(parent is TreeViewItem) && !(parent is System.Windows.Controls.TreeView))
                                        {
                                            parent = VisualTreeHelper.GetParent(parent);
                                        }

                                        if (parent is TreeViewItem)
                                        {
                                            tviQualifyingParent = (TreeViewItem)parent;
                                        }
                                        else if (parent is System.Windows.Controls.TreeView)
                                        {
                                            tviQualifyingParent = null;
                                        }

                                        while (tviQualifyingParent != null)
                                        {
                                            setTreeViewItemVisibilityToVisible(tviQualifyingParent);

                                            tviQualify = tviQualifyingParent;
                                            parent = VisualTreeHelper.GetParent(tviQualify);
                                            while (!(parent is TreeViewItem) && !(parent is System.Windows.Controls.TreeView))
                                            {
                                                parent = VisualTreeHelper.GetParent(parent);
                                            }

                                            if (parent is TreeViewItem)
                                            {
                                                tviQualifyingParent = (TreeViewItem)parent;
                                            }
                                            else if (parent is System.Windows.Controls.TreeView)
                                            {
                                                tviQualifyingParent = null;
                                            }

                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.WriteLog(this.GetType().Name, "filterProjectsLocally [Inner loop against 'filterQualifyingTreeViewItems']", ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                                    }
                                }
                            });
                        }

                        //Hide loader
                        if (this.Dispatcher.CheckAccess())
                        {
                            this.HideServerSideLoader();
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                this.HideServerSideLoader();
                            });
                        }

                    });
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, "filterProjectsLocally", ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                //Hide loader
                if (this.Dispatcher.CheckAccess())
                {
                    this.HideServerSideLoader();
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.HideServerSideLoader();
                    });
                }
            }
        }

        private void ShowServerSideLoader(String message = "")
        {
        }
        private void HideServerSideLoader()
        {
        }

        /// <summary>
        /// Lowercases the keyword text and splits it on whitespace, dropping empty parts, then
        /// filters each top-level item and its realized descendants. For example, " Tower  B "
        /// becomes ["tower", "b"]. Blank text gives an empty list, which makes every visited item
        /// visible, clearing the filter.
        /// </summary>
        private void CallRecursive(System.Windows.Controls.TreeView treeView, String _strKeyword)
        {
            try
            {
                String[] keywords = new String[0];
                if (!String.IsNullOrEmpty(_strKeyword))
                {
                    keywords = _strKeyword.Trim().ToLower().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                }

                List<String> keywordsList = new List<String>(keywords);

                foreach (var item in treeView.Items)
                {
                    // Each top-level item is a ProjectTreeViewItem that GetProjects added
                    // directly, so the item is its own container.
                    TreeViewItem tvi_Child = (TreeViewItem)item;

                    filterRecursive(tvi_Child, item, keywordsList);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                throw ex;
            }
        }
        /// <summary>
        /// Decides whether a single item matches, sets its visibility, records it if it matches,
        /// and then recurses into its children.
        /// </summary>
        private void filterRecursive(TreeViewItem TVI_Parent, object item, List<String> _strKeywordsList)
        {
            try
            {
                TreeViewItem tvi = (TreeViewItem)item;
                Boolean bIsFilterCriteriaMet = false;

                if (_strKeywordsList.Count > 0)
                {
                    if (item.GetType() == typeof(ProjectTreeViewItem))
                    {
                        //check against project text
                        ProjectTreeViewItem docTVIAsProjectTVI = (ProjectTreeViewItem)item;
                        // An item matches if any keyword is a substring of its lowercased text.
                        // This is OR matching, so ["tower", "b"] matches "Block A" through "b".
                        if (_strKeywordsList.Any(docTVIAsProjectTVI.Project.Text.ToLower().Contains))
                        {
                            bIsFilterCriteriaMet = true;
                        }
                    }
                    else if (item.GetType() == typeof(ECMDocumentTreeViewItem))
                    {
                        //check against document title
                        ECMDocumentTreeViewItem docTVIAsECMDocTVI = (ECMDocumentTreeViewItem)item;
                        if (_strKeywordsList.Any(docTVIAsECMDocTVI.ECMDocument.Title.ToLower().Contains))
                        {
                            bIsFilterCriteriaMet = true;
                        }
                    }
                }
                else
                {
                    // With no keywords, every item matches, which also makes placeholder items
                    // visible.
                    bIsFilterCriteriaMet = true;
                }

                // Called inside CallRecursive's Dispatcher.Invoke, so the UI-thread branch is the
                // one that runs.
                if (this.Dispatcher.CheckAccess())
                {
                    if (bIsFilterCriteriaMet)
                    {
                        TVI_Parent.Visibility = Visibility.Visible;
                        filterQualifyingTreeViewItems.Add(TVI_Parent);
                    }
                    else {
                        TVI_Parent.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        if (bIsFilterCriteriaMet)
                        {
                            TVI_Parent.Visibility = Visibility.Visible;
                            filterQualifyingTreeViewItems.Add(TVI_Parent);
                        }
                        else
                        {
                            TVI_Parent.Visibility = Visibility.Collapsed;
                        }
                    });
                }

                // Only children whose container comes back non-null are visited. Subtrees without
                // a generated container keep their current visibility.
                foreach (var childItem in TVI_Parent.Items)
                {
                    try
                    {
                        // The child items are TreeViewItems added directly, so the generator maps
                        // each one to itself once it has been generated.
                        TreeViewItem tvi_Child = (TreeViewItem)TVI_Parent.ItemContainerGenerator.ContainerFromItem(childItem);

                        if (tvi_Child != null)
                        {
                            filterRecursive(tvi_Child, childItem, _strKeywordsList);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name + " [Inner loop against 'TVI_Parent.Items']", ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                throw ex;
            }
        }

        /// <summary>
        /// Makes one item visible, marshalling to the UI thread when it is called from elsewhere.
        /// </summary>
        private void setTreeViewItemVisibilityToVisible(TreeViewItem tvi)
        {
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    tvi.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        tvi.Visibility = Visibility.Visible;
                    });
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                throw ex;
            }
        }

        /// <summary>
        /// Puts a Run inside a Hyperlink as the label content. Clicking it opens
        /// m_strFolderSelectedForDownload, which btnDownload_Click sets to the same path just
        /// before calling this.
        /// </summary>
        private void setHyperLinkForDownloadDirectory(string _strDirectoryPath)
        {
            try
            {

                Run runDownloadDir = new Run(_strDirectoryPath);
                System.Windows.Documents.Hyperlink hyperLinkDownloadDir = new System.Windows.Documents.Hyperlink(runDownloadDir);
                hyperLinkDownloadDir.Click += new RoutedEventHandler(DownloadDirNameHyperlink_Click);
                lbLastFolderForDownload.Content = hyperLinkDownloadDir;
                lbLastFolderForDownload.IsEnabled = true;
                cbUseRecentDirectoryForDownload.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, "setTreeViewItemVisibilityToVisible", ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                throw ex;
            }
        }

        
        private void DownloadDirNameHyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from Trim or openFolder is caught below and logged without
                // reaching the user.
                if (String.IsNullOrEmpty(m_strFolderSelectedForDownload.Trim()))
                    return;

                openFolder(m_strFolderSelectedForDownload);

            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message, LogType.SEVERE);
            }
        }

        /// <summary>
        /// Opens the folder in Explorer, but only if the trimmed path is non-empty and the
        /// directory exists. Otherwise it does nothing.
        /// </summary>
        private void openFolder(string _strFolderPath)
        {
            try { 
                _strFolderPath = _strFolderPath.Trim();
                if (!string.IsNullOrEmpty(_strFolderPath) && Directory.Exists(_strFolderPath))
                {
                    Process.Start("explorer.exe", _strFolderPath);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileDownload_UC", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message, LogType.SEVERE);
            }
        }

        /// <summary>
        /// The tooltip names the folder the next download will use. If no folder is remembered, the
        /// tooltip is left unchanged.
        /// </summary>
        private void cbUseRecentDirectoryForDownload_Checked(object sender, RoutedEventArgs e)
        {
            if(!String.IsNullOrEmpty(m_strFolderSelectedForDownload))
            {
                try
                {
                    btnDownload.ToolTip = "Download to directory '" + m_strFolderSelectedForDownload + "'";
                }
                catch (Exception ex)
                {
                    Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                    throw ex;
                }
            }
        }

        private void cbUseRecentDirectoryForDownload_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unchecked means btnDownload_Click will show the folder picker, so the tooltip
                // drops the folder name.
                btnDownload.ToolTip = "Download";
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                throw ex;
            }
        }

        
        /// <summary>
        /// Reloads projects and the server header only when a server name was recorded earlier and
        /// differs from the configured one, ignoring case and surrounding spaces. For example,
        /// "Main" against " main " counts as unchanged and does not reload. The recorded name is
        /// updated either way.
        /// </summary>
        public void reviewSelectedServer()
        {
            try
            {
                if (!String.IsNullOrEmpty(m_strSelectedServerURL) && m_strSelectedServerURL.Trim().ToLower() != ConfigurationHandler.serverDisplayName.Trim().ToLower())
                {
                    GetProjectsList();
                    // The connected or disconnected state shown still comes from
                    // m_strAuthenticationResult, which is set only in the constructor.
                    setDisplayNameForConnectedServer();
                }
                m_strSelectedServerURL = ConfigurationHandler.serverDisplayName;
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                throw ex;
            }
        }

        /// <summary>
        /// Switches the header between a connected state and a disconnected state based on
        /// m_strAuthenticationResult. The connected state shows a black server name, the connected
        /// icon and the user name. The disconnected state shows red text, the disconnected icon and
        /// an empty user field. Both icons come from this window's Resources.
        /// </summary>
        private void setDisplayNameForConnectedServer()
        {
            try
            {
                if (m_strAuthenticationResult == "success")
                {
                    txtSelectedRemoteServer.Foreground = System.Windows.Media.Brushes.Black;
                    imgRemoteServer.Source = (ImageSource)Resources["RemoteServerIcon_Connected"];
                    txtSelectedRemoteServer.Text = ConfigurationHandler.serverDisplayName;
                    txtSelectedRemoteServer.ToolTip = "Currently connected to " + ConfigurationHandler.serverDisplayName;

                    txtLoggedInUserID.Text = ConfigurationHandler.userName;
                    txtLoggedInUserID.ToolTip = "Logged in as " + ConfigurationHandler.userName;

                }
                else
                {
                    txtSelectedRemoteServer.Foreground = System.Windows.Media.Brushes.Red;
                    imgRemoteServer.Source = (ImageSource)Resources["RemoteServerIcon_Disconnected"];
                    txtSelectedRemoteServer.Text = "Not connected to any server.";
                    txtSelectedRemoteServer.ToolTip = "Please connect to a server. You may go to Settings and review your server configurations";

                    txtLoggedInUserID.Text = "";
                    txtLoggedInUserID.ToolTip = "";
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.SEVERE);
                throw ex;
            }
        }
    }
}
