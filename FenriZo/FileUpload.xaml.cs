/*
 * A WPF window, hosted in Navisworks, that lists the projects on the connected server and starts
 * file uploads into the selected one. When the window is first rendered it shows the server status
 * and runs a BackgroundWorker, owned by a ProgressBar window, which fetches the projects, sorts
 * them by Name and binds them to a list view filtered by the search box. Each upload, whether of a
 * file chosen in a dialog or of the active Navisworks document, becomes a FileUpload_UC inserted
 * at the top of a panel. A new upload is refused while FileUpload_UC.N_ACTIVE_UPLOADS equals 1.
 * Closing only hides the window, and reviewSelectedServer reloads the projects when the configured
 * server display name changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Controls;
using System.Windows.Threading;
using UtilityClass;
using Autodesk.Navisworks.Api;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for FileUpload.xaml
    /// </summary>
    public partial class FileUpload : Window
    {
        public List<FileUpload_UC> m_listFileUploads = new List<FileUpload_UC>();

        #region Resize Window : Native methods
        /// <summary>
        /// P/Invoke declarations of the Win32 SendMessage and ReleaseCapture functions from
        /// user32.dll, grouped under the window-resize region.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg,
            int wParam, int lParam);

        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        #endregion resize window

        #region Progress Bar events

        /// <summary>
        /// Progress window whose BgWorker runs the project fetch; GetProjectsList replaces it for
        /// every fetch and checks its IsBusy first, so two fetches never run at once.
        /// </summary>
        ProgressBar m_formProgressBar;
        /// <summary>
        /// Fixed at construction and compared with "success" by setDisplayNameForConnectedServer to
        /// choose between the connected and the disconnected display.
        /// </summary>
        private string m_strAuthenticationResult;
        /// <summary>
        /// Last server display name seen by reviewSelectedServer; it starts empty, so the first
        /// call only records the server and does not refetch.
        /// </summary>
        private string m_strSelectedServerURL = "";
        /// <summary>
        /// Written on the worker thread by GetProjects (sorted by Name) and read on the UI thread
        /// by makeLastUsedProjectSelectionInProjList; it stays null until a fetch returns a list.
        /// </summary>
        private List<Project> projects;

        #endregion progress bar events

        public FileUpload(string _strAuthenticationResult)
        {
            // Lets this WPF window get keyboard input when it is shown modelessly from a Windows
            // Forms message loop, as inside the Navisworks host.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
            m_strAuthenticationResult = _strAuthenticationResult;

        }

        private void btnAddFile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Checked before anything else, so the user is not asked for a project or a file
                // while an upload is running.
                if (checkForMaximumAllowedConcurrentUploads())
                {
                    System.Windows.MessageBox.Show("Please wait for the current uploads to finish", "Upload");
                    return;
                }

                // The as-cast yields null when nothing is selected, which the next check turns
                // into a prompt.
                Project proj = (lvProjectsForUpload.SelectedItem) as Project;

                if (proj == null)
                {
                    System.Windows.MessageBox.Show("Please select a Project", "Upload");
                    return;
                }



                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string f = openFileDialog.FileName;
                    if (!string.IsNullOrEmpty(f))
                    {
                        FileUpload_UC fu = new FileUpload_UC(f, proj);
                        // Index 0 puts the newest upload at the top of the panel.
                        spProgressPanel.Children.Insert(0, fu);
                        UtilityFunctions.saveProjectUsedForUploadDownload(proj);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "btnAddFile_Click", ex.Message, LogType.ERROR);
            }

        }

        /// <summary>
        /// Predicate for the list's default view: a case-insensitive substring match on
        /// Project.Text, so searching "tower" keeps "North Tower B". An empty search box keeps
        /// every item. If the check throws, for example because an item is not a Project, the item
        /// stays visible.
        /// </summary>
        private bool ProjectFilter(object item)
        {
            try
            {
                if (String.IsNullOrEmpty(tbProjectsSearchForUpload.Text))
                    // Always match if there is no search text
                    return true;
                else
                    return ((item as Project).Text.IndexOf(tbProjectsSearchForUpload.Text, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "ProjectFilter", ex.Message, LogType.ERROR);
                return true;
            }
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread through worker_FetchProjects. The fetch counts as
        /// failed when the list is null or retVal is not exactly "success"; the user is then told
        /// and the window is closed, which Window_Closing turns into a hide. Only the branch taken
        /// off the UI thread restores the last-used project selection.
        /// </summary>
        private void GetProjects()
        {
            try
            {
                string retVal = "";
                string msg;
                string serverName;

                DMRepoDAL dmrepoDAL = new DMRepoDAL();
                // Uses the credentials held in ConfigurationHandler.
                projects = dmrepoDAL.GetProjectList(ConfigurationHandler.userName, ConfigurationHandler.password, out retVal, out msg, out serverName);
                if (projects != null)
                    projects = projects.OrderBy(x => x.Name).ToList();

                // UI elements may only be touched on the dispatcher thread; when already on it the
                // work runs inline, otherwise it is marshalled with a blocking Invoke.
                if (Dispatcher.CheckAccess())
                {
                    if (projects == null || retVal != "success")
                    {
                        MessageBox.Show("Some problem occurred while fetching projects. Please, try again.");
                        Close(); 
                    }
                    else
                    {
                        lvProjectsForUpload.ItemsSource = projects;
                        // Attaching ProjectFilter to the default view makes the later Refresh
                        // calls from the search box apply it again.
                        CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lvProjectsForUpload.ItemsSource);
                        view.Filter = ProjectFilter;
                    }
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (projects == null || retVal != "success")
                        {
                            MessageBox.Show("Some problem occurred while fetching projects. Please, try again.");
                            Close();
                        }
                        else
                        {
                            lvProjectsForUpload.ItemsSource = projects;
                            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lvProjectsForUpload.ItemsSource);
                            view.Filter = ProjectFilter;
                            makeLastUsedProjectSelectionInProjList();
                        }
                    }));
                }

            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "GetProjects", ex.Message, LogType.ERROR);
            }
        }


        /// <summary>
        /// Selects the project recorded as last used, but only when both config values are set, the
        /// stored server equals the current serverDisplayName exactly (case-sensitive), and the
        /// stored id parses as a long. If no project has that ID, Find returns null and the
        /// selection is cleared. When called from inside a Dispatcher.Invoke on the UI thread, this
        /// nested Invoke runs synchronously.
        /// </summary>
        public void makeLastUsedProjectSelectionInProjList()
        {
            try 
	        {	        
	                Dispatcher.Invoke(new Action(() =>
                       {
                           string projId = ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.LAST_PROJECT_MODEL_UPLOAD);
                           string serverUrl = ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.LAST_ENVIRONMENT_MODEL_UPLOAD);

                           if (!String.IsNullOrEmpty(projId) && !string.IsNullOrEmpty(serverUrl))
                           {
                               if (String.Equals(serverUrl, ConfigurationHandler.serverDisplayName)) // same server as earlier
                               {
                                   long _projID;
                                   if (Int64.TryParse(projId, out _projID))
                                   {
                                       Project _p = projects.Find(x => x.ID == _projID);
                                       lvProjectsForUpload.SelectedItem = _p;
                                       lvProjectsForUpload.ScrollIntoView(lvProjectsForUpload.SelectedItem);
                                   }
                               }
                           }
                       }));
	        }
	        catch (Exception exc)
	        {
                Log.WriteLog("FileUpload", "makeLastUsedProjectSelectionInProjList", exc.Message, LogType.ERROR);     
	        }
        }


        /// <summary>
        /// Entry point for loading projects, called on first render, by the refresh button and
        /// after a server change. The progress window is shown before RunWorkerAsync, so it is
        /// visible while the worker thread calls GetProjects.
        /// </summary>
        public void GetProjectsList()
        {
            try
            {
                // checking is process is busy
                if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
                {
                    MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                    return;
                }

                // setting up progress bar
                m_formProgressBar = new ProgressBar();
                // Owning the progress window keeps it above this window.
                m_formProgressBar.Owner = this;
                m_formProgressBar.LabelMsg.Content = "Loading Projects";


                // worker_FetchProjects runs on a thread-pool thread, not on the UI thread.
                m_formProgressBar.BgWorker.DoWork += worker_FetchProjects;

                m_formProgressBar.Show();
                m_formProgressBar.BgWorker.RunWorkerAsync();

            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "GetProjectsList", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Refreshing the view makes ProjectFilter run again with the current search text.
        /// </summary>
        private void tbProjectsSearchForUpload_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ICollectionView view = CollectionViewSource.GetDefaultView(lvProjectsForUpload.ItemsSource);
                view.Refresh();
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "tbProjectsSearchForUpload_SelectionChanged", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// DoWork handler; it closes the progress window through the dispatcher after both success
        /// and failure, because the window belongs to the UI thread. GetProjects catches its own
        /// exceptions, so the catch here mainly covers the dispatcher calls.
        /// </summary>
        private void worker_FetchProjects(object sender, DoWorkEventArgs e)
        {
            try
            {
                GetProjects();
                Dispatcher.Invoke(new Action(() =>
                {
                    m_formProgressBar.Close();

                }));
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    m_formProgressBar.Close();
                }));
                Log.WriteLog("IssueAndViewpointDetailsWindow", "worker_FetchProjects", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// ContentRendered fires after the first render, so the window is on screen before the
        /// progress window and the fetch start.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                imgRemoteServer.Visibility = Visibility.Visible;
                setDisplayNameForConnectedServer();
                GetProjectsList();
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "Window_ContentRendered", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Each keystroke re-runs ProjectFilter over the bound list.
        /// </summary>
        private void tbProjectsSearchForUpload_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                ICollectionView view = CollectionViewSource.GetDefaultView(lvProjectsForUpload.ItemsSource);
                view.Refresh();
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "tbProjectsSearchForUpload_TextChanged", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Cancels the close and schedules Hide at Background priority. The instance, its upload
        /// panel and its project list survive, so it can be shown again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (DispatcherOperationCallback)delegate(object arg)
                {
                    Hide();
                    return null;
                }, null);
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "Window_Closing", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Manual reload; it has the same busy guard as the automatic load.
        /// </summary>
        private void btnGetProjects_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                GetProjectsList();
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "btnGetProjects_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Returns true only when the counter equals exactly 1; 0, any other value or an exception
        /// give false, and the caller then allows the upload.
        /// </summary>
        private bool checkForMaximumAllowedConcurrentUploads()
        {
            try
            {
                if (FileUpload_UC.N_ACTIVE_UPLOADS == 1)
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uploads the file of the active Navisworks document. It must have a non-empty
        /// CurrentFileName that exists on disk. A project must then be selected, and only a Yes
        /// answer starts the upload (No and Cancel do nothing).
        /// </summary>
        private void btnUploadCurrent_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (checkForMaximumAllowedConcurrentUploads())
                {
                    System.Windows.MessageBox.Show("Please wait for the current uploads to finish", "Upload");
                    return;
                }

                Document doc = null;
                doc = Autodesk.Navisworks.Api.Application.ActiveDocument;
                // A document that has never been saved has no usable CurrentFileName, so it falls
                // to the "load/open" message.
                if (doc != null && !String.IsNullOrEmpty(doc.CurrentFileName) && System.IO.File.Exists(doc.CurrentFileName))
                {
                    Project proj = (lvProjectsForUpload.SelectedItem) as Project;
                    
                    if (proj == null)
                    {
                        System.Windows.MessageBox.Show("Please select a Project", "Upload");
                        return;
                    }

                    // The prompt shows the document title and only its folder, taken from
                    // GetDirectoryName.
                    if (System.Windows.MessageBox.Show("Are you sure you want to upload the current model '" + doc.Title + "'?" + "\n\n File Location:\n" + System.IO.Path.GetDirectoryName(doc.CurrentFileName), "Upload", MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes)
                    {
                        FileUpload_UC fu = new FileUpload_UC(doc.CurrentFileName, proj);
                        spProgressPanel.Children.Insert(0, fu);
                        UtilityFunctions.saveProjectUsedForUploadDownload(proj);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Please make sure you have the required model file loaded/opened in Navisworks", "Upload");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "btnUploadCurrent_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Brings the selected project back into view when the pointer leaves the list, after the
        /// user has scrolled it away.
        /// </summary>
        private void lvProjectsForUpload_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                Project proj = (lvProjectsForUpload.SelectedItem) as Project;
                if (proj != null)
                    lvProjectsForUpload.ScrollIntoView(proj);
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "btnUploadCurrent_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Compares trimmed, lower-cased names, so "Prod " and "prod" count as the same server and
        /// no refetch happens. Any exception is logged and thrown again to the caller.
        /// </summary>
        public void reviewSelectedServer()
        {
            try 
	        {	        
                if (!String.IsNullOrEmpty(m_strSelectedServerURL) &&
                    m_strSelectedServerURL.Trim().ToLower() != ConfigurationHandler.serverDisplayName.Trim().ToLower())
                {
                    GetProjectsList();
                    setDisplayNameForConnectedServer();
                }
                // Stored after the comparison, so the next call compares against the server seen
                // now.
                m_strSelectedServerURL = ConfigurationHandler.serverDisplayName;
	        }
	        catch (Exception ex)
	        {
                Log.WriteLog("FileUpload", "reviewSelectedServer", ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.ERROR);
                throw ex;
	        }
        }

        /// <summary>
        /// Sets colour, icon, server text, tooltips and the user label. Because it reads only the
        /// constructor's authentication result, a later call from reviewSelectedServer keeps the
        /// same connected or disconnected state and changes only the names shown. Exceptions are
        /// logged and thrown again.
        /// </summary>
        private void setDisplayNameForConnectedServer()
        {
            try
            {
                if (m_strAuthenticationResult == "success")
                {
                    txtSelectedRemoteServer.Foreground = System.Windows.Media.Brushes.Black;
                    imgRemoteServer.Source = (System.Windows.Media.ImageSource)Resources["RemoteServerIcon_Connected"];
                    txtSelectedRemoteServer.Text = ConfigurationHandler.serverDisplayName;
                    txtSelectedRemoteServer.ToolTip = "Currently connected to " + ConfigurationHandler.serverDisplayName;
                    txtLoggedInUserID.Text = ConfigurationHandler.userName;
                    txtLoggedInUserID.ToolTip = "Logged in as " + ConfigurationHandler.userName;
                }
                else
                {
                    txtSelectedRemoteServer.Foreground = System.Windows.Media.Brushes.Red;
                    imgRemoteServer.Source = (System.Windows.Media.ImageSource)Resources["RemoteServerIcon_Disconnected"];
                    txtSelectedRemoteServer.Text = "Not connected to any server.";
                    txtSelectedRemoteServer.ToolTip = "Please connect to a server. You may go to Settings and review your server configurations";
                    txtLoggedInUserID.Text = "";
                    txtLoggedInUserID.ToolTip = "";
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "setDisplayNameForConnectedServer", ex.Message + "---------StackTrace--------" + ex.StackTrace, LogType.ERROR);
                throw ex;
            }
        }
    }
}
