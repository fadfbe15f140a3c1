/*
 * Shows the RFI form as a WPF window and collects project, subject, question, status, due date,
 * responsibility and answer for saveViewPointCallBack. Window_Loaded reads the form values saved
 * after a failed create. Window_ContentRendered then asks whether to restore them and starts the
 * background load of projects and RFI statuses, which fills the lists and, on restore, the saved
 * values. Choosing a project starts a second background load of that project's responsibility
 * contacts. Both loads go through RunInProgressBar, which runs one at a time and hands results
 * back to the UI through the Dispatcher. Done checks the required fields before calling the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using UtilityClass;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for RFIsAndViewpointDetailsWindow.xaml: the RFI form, the twin of
    /// IssueAndViewpointDetailsWindow. Done hands the values to saveViewPointCallBack.
    /// </summary>
    public partial class RFIsAndViewpointDetailsWindow : Window
    {
        /// <summary>
        /// Compared with "success" in Window_ContentRendered to pick the connected or disconnected
        /// server label; any other value, null included, shows the disconnected one.
        /// </summary>
        string m_strAuthenticationResult;
        /// <summary>
        /// The progress window of the latest background operation; RunInProgressBar checks its
        /// worker before starting another and replaces it on each run.
        /// </summary>
        private ProgressBar m_formProgressBar;
        /// <summary>
        /// Passed unchanged as the last argument of saveViewPointCallBack.
        /// </summary>
        public PMItem.SylaRoPmItemType _SylaRoPmItemType;

        /// <summary>
        /// The RFI form values saved when creating an RFI failed; offered back when the window opens.
        /// </summary>
        public UserDetailsWithStatus _objUserDetailsWithStatus;

        /// <summary>
        /// Called as (project, question, subject, status, due date, responsibility, answer, type).
        /// </summary>
        public Func<Project, string, string, IssueStatus, DateTime, IssueResponsibility, string, PMItem.SylaRoPmItemType, bool> saveViewPointCallBack;

        public RFIsAndViewpointDetailsWindow(PMItem.SylaRoPmItemType SylaRoPmItemType, string _strAuthenticationResult)
        {
            InitializeComponent();
            // Lets this WPF window receive keyboard input while it is shown modeless from a
            // WinForms message loop; without it the text boxes may not get typed keys.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            _SylaRoPmItemType = SylaRoPmItemType;
            m_strAuthenticationResult = _strAuthenticationResult;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A read failure is only logged: the draft stays null, so no restore is offered.
                _objUserDetailsWithStatus = new LocalDataXml().GetUserDetailsRFI();
            }
            catch (Exception ex)
            {
                Log.WriteLog("RFIsAndViewpointDetailsWindow", "Window_Loaded", ex.Message, LogType.ERROR);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // As in the issue window, unsaved values are offered only after a failed create.
                bool restore = false;
                UserDetailsWithStatus draft = _objUserDetailsWithStatus;
                // Restore is offered only for a failed flow with at least one of title,
                // description, project or status filled; a project counts as empty when its code
                // or name is. The null check here also means draft is never null when the worker
                // gets restore as true.
                if (draft != null && draft.Flowstatus == ConfigurationHandler.FLOW_FAILURE &&
                    !(string.IsNullOrEmpty(draft.Title) && string.IsNullOrEmpty(draft.Description) && draft.project.IsEmpty() && draft.RFIStatus.IsEmpty()))
                {
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("We found some unsaved data from your last operation. \n\nDo you want to load it?", "SylaRo", System.Windows.Forms.MessageBoxButtons.YesNo);
                    restore = result == System.Windows.Forms.DialogResult.Yes;
                }
                // The load runs on the worker and this call returns at once, so the server label
                // below is set while projects are still loading.
                RunInProgressBar("Loading... Please wait..", worker_LoadRFIDetails, restore);

                // Remote Data Server Connection
                if (m_strAuthenticationResult == "success")
                {
                    txtSelectedRemoteServer.Foreground = Brushes.Black;
                    imgRemoteServer.Source = (ImageSource)this.Resources["RemoteServerIcon_Connected"];
                    txtSelectedRemoteServer.Text = ConfigurationHandler.serverDisplayName;
                    txtSelectedRemoteServer.ToolTip = "Currently connected to " + ConfigurationHandler.serverDisplayName;
                    txtLoggedInUserID.Text = ConfigurationHandler.userName;
                    txtLoggedInUserID.ToolTip = "Logged in as " + ConfigurationHandler.userName;
                }
                else
                {
                    txtSelectedRemoteServer.Foreground = Brushes.Red;
                    imgRemoteServer.Source = (ImageSource)this.Resources["RemoteServerIcon_Disconnected"];
                    txtSelectedRemoteServer.Text = "Not connected to any server.";
                    txtSelectedRemoteServer.ToolTip = "Please connect to a server. You may also go to Settings and review your server configurations";
                    txtLoggedInUserID.Text = "";
                    txtLoggedInUserID.ToolTip = "";
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("RFIsAndViewpointDetailsWindow", "Window_ContentRendered", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Runs work on the progress bar's worker; only one operation runs at a time.
        /// </summary>
        private void RunInProgressBar(string message, DoWorkEventHandler work, object argument)
        {
            // While a worker is still running, the new work is dropped after the message, not
            // queued.
            if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
            {
                MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                return;
            }
            m_formProgressBar = new ProgressBar();
            m_formProgressBar.LabelMsg.Content = message;
            m_formProgressBar.BgWorker.DoWork += work;
            // The progress window closes when the work ends; the work handlers catch and log their
            // own exceptions.
            m_formProgressBar.BgWorker.RunWorkerCompleted += (s, e) => m_formProgressBar.Close();
            m_formProgressBar.Show();
            m_formProgressBar.Owner = this;
            // The argument arrives as e.Argument: a bool restore flag for the load, or a project
            // id string for the responsibility fetch.
            m_formProgressBar.BgWorker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Fills the project and status lists; with restore, also the saved values.
        /// </summary>
        private void worker_LoadRFIDetails(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool restore = (bool)e.Argument;
                UserDetailsWithStatus draft = _objUserDetailsWithStatus;
                string result, errCode, errMsg;
                DMRepoDAL objDmRepoDal = new DMRepoDAL();
                List<Project> projects = objDmRepoDal.GetProjectList(ConfigurationHandler.userName, ConfigurationHandler.password, out result, out errCode, out errMsg);
                // Without a project list the form cannot be filled, so the window closes; Close
                // has to run on the UI thread, hence Dispatcher.Invoke.
                if (projects == null || result != "success")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show("Some problem occurred while fetching projects. Please, try again.");
                        Close();
                    });
                    return;
                }
                // Sorted by name, though each row shows the code before the name.
                projects = projects.OrderBy(x => x.Name).ToList();
                List<IssueStatus> statuses = objDmRepoDal.GetMandatoryFieldsForRFI(ConfigurationHandler.userName, ConfigurationHandler.password, out result, out errCode, out errMsg);
                // A status failure is reported but does not stop the load: statuses may then be
                // null, and the restore step below checks for that.
                if (result != "success")
                {
                    ErrorBox.Show("SylaRo ECM", result, errMsg, System.Drawing.SystemIcons.Error);
                }
                // The saved project is found by ID. If it is gone, FindIndex gives -1, no
                // responsibilities are fetched and the selection stays cleared. Fetching here
                // keeps the server call on the worker thread.
                int projectIndex = restore ? projects.FindIndex(i => i.ID == draft.project.ID) : -1;
                List<IssueResponsibility> responsibilities = projectIndex != -1 ? GetResponsibility(projects[projectIndex].ID.ToString()) : null;

                this.Dispatcher.Invoke(() =>
                {
                    // Unhooked while the lists are filled, so setting the restored project does
                    // not start another responsibility load; that load would meet this still-busy
                    // worker, and the list is already fetched above. It is hooked again at the
                    // end.
                    listViewProjects.SelectionChanged -= listViewProjects_SelectionChanged;
                    listViewProjects.ItemsSource = projects;
                    // The filter sits on the default view of this list; typing in the search box
                    // refreshes it.
                    CollectionViewSource.GetDefaultView(listViewProjects.ItemsSource).Filter = ProjectFilter;
                    lvStatusList.ItemsSource = statuses;
                    if (restore)
                    {
                        listViewProjects.SelectedIndex = projectIndex;
                        ShowResponsibility(responsibilities);
                        if (statuses != null)
                        {
                            // Matched by status code; -1 when it is absent leaves no status
                            // selected.
                            lvStatusList.SelectedIndex = statuses.FindIndex(i => i.IssueStatusCode == draft.RFIStatus.IssueStatusCode);
                        }
                        if (responsibilities != null)
                        {
                            // A contact matches only when both its code and its name equal the
                            // saved ones.
                            listViewResponsibility.SelectedIndex = responsibilities.FindIndex(i => i.IssueRespContactCode == draft.RFIResp.IssueRespContactCode && i.IssueRespContactName == draft.RFIResp.IssueRespContactName);
                        }
                        txtBoxSubject.Text = draft.Title ?? "";
                        txtBoxQuestion.Text = draft.Description ?? "";
                        txtBoxAnswer.Text = draft.Answer ?? "";
                        DateTime dueDate;
                        // The saved due date is read only in the exact dd-MMM-yy form with
                        // invariant month names; any other text leaves the picker empty.
                        if (DateTime.TryParseExact(draft.DueDate, "dd-MMM-yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dueDate))
                        {
                            dpDueDate.SelectedDate = dueDate;
                        }
                    }
                    listViewProjects.SelectionChanged += listViewProjects_SelectionChanged;
                });
            }
            catch (Exception ex)
            {
                Log.WriteLog("RFIsAndViewpointDetailsWindow", "worker_LoadRFIDetails", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// The project's contacts who can answer an RFI; null after showing the error.
        /// </summary>
        private List<IssueResponsibility> GetResponsibility(string ProjectId)
        {
            string result, errCode, errMsg;
            // The RFI object code limits the list to contacts for RFIs. On failure the caller gets
            // null, which ShowResponsibility turns into an empty list.
            List<IssueResponsibility> respList = new DMRepoDAL().GetResponsibilityforIssue(ConfigurationHandler.userName, ConfigurationHandler.password, ProjectId, ConfigurationHandler.RFI_OBJECT_CODE, out result, out errCode, out errMsg);
            if (result != "success")
            {
                ErrorBox.Show("SylaRo ECM", result, errMsg, System.Drawing.SystemIcons.Error);
                return null;
            }
            return respList;
        }

        private void ShowResponsibility(List<IssueResponsibility> respList)
        {
            // Null clears the list. The filter is attached only to a real list, since a null
            // source has no view.
            listViewResponsibility.ItemsSource = respList;
            if (respList != null)
            {
                CollectionViewSource.GetDefaultView(listViewResponsibility.ItemsSource).Filter = ResponsbilityFilter;
            }
        }

        private void worker_FetchResponsibilityForRFI(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument is the project id string from listViewProjects_SelectionChanged;
                // the list is set back on the UI thread.
                List<IssueResponsibility> respList = GetResponsibility((string)e.Argument);
                this.Dispatcher.Invoke(() => ShowResponsibility(respList));
            }
            catch (Exception ex)
            {
                Log.WriteLog("RFIsAndViewpointDetailsWindow", "worker_FetchResponsibilityForRFI", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Choosing a project loads its responsibility list.
        /// </summary>
        private void listViewProjects_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                Project objProject = listViewProjects.SelectedItem as Project;
                if (objProject != null)
                {
                    // If another load is still running, RunInProgressBar refuses, and this
                    // selection gets no responsibility load of its own.
                    RunInProgressBar("Loading Responsibility", worker_FetchResponsibilityForRFI, objProject.ID.ToString());
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("RFIsAndViewpointDetailsWindow", "listViewProjects_SelectionChanged", ex.Message, LogType.ERROR);
            }
        }

        private void btProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Project selectedProject = listViewProjects.SelectedItem as Project;
                IssueStatus selectedStatus = lvStatusList.SelectedItem as IssueStatus;
                IssueResponsibility selectedResp = listViewResponsibility.SelectedItem as IssueResponsibility;
                // Missing field names are gathered in form order so one message can list them all;
                // the question and the answer are optional.
                var ErrorMessage = new List<string>();
                if (selectedProject == null)
                {
                    ErrorMessage.Add("Project");
                }
                // Only an empty subject is rejected; a subject made only of spaces passes.
                if (string.IsNullOrEmpty(txtBoxSubject.Text))
                {
                    ErrorMessage.Add("Subject");
                }
                if (selectedStatus == null)
                {
                    ErrorMessage.Add("Status");
                }
                if (dpDueDate.SelectedDate == null)
                {
                    ErrorMessage.Add("Due Date");
                }
                if (selectedResp == null)
                {
                    ErrorMessage.Add("Responsibility");
                }

                // The same wording as the issue window: "Please provide Subject, Status && Due Date".
                if (ErrorMessage.Any())
                {
                    // A single name stands alone. More names are joined with commas, and the last
                    // is joined with "&&": missing Project, Subject and Status gives "Project,
                    // Subject && Status".
                    string ErrorField = ErrorMessage.Count == 1 ? ErrorMessage[0]
                        : string.Join(", ", ErrorMessage.Take(ErrorMessage.Count - 1)) + " && " + ErrorMessage.Last();
                    ErrorBox.ShowError("SylaRo", "Please provide " + ErrorField, System.Drawing.SystemIcons.Error);
                    return;
                }
                // SelectedDate has a value here, because the check above returned otherwise. The
                // question goes before the subject, in the delegate's order, and this method
                // leaves the window open.
                saveViewPointCallBack(selectedProject, txtBoxQuestion.Text, txtBoxSubject.Text, selectedStatus, dpDueDate.SelectedDate.Value, selectedResp, txtBoxAnswer.Text, _SylaRoPmItemType);
            }
            catch (Exception ex)
            {
                // A null callback or a failure inside it ends here, with a generic message and a
                // log line.
                ErrorBox.ShowError("SylaRo", "An error occured", System.Drawing.SystemIcons.Error);
                Log.WriteLog("RFIsAndViewpointDetailsWindow", "btProcess_Click", ex.Message, LogType.ERROR);
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Are you sure you want to cancel?", "SylaRo", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                this.Close();
            }
        }

        private void txtBoxProjectSearch_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (listViewProjects.ItemsSource != null)
            {
                // Refresh runs ProjectFilter again over every project.
                CollectionViewSource.GetDefaultView(listViewProjects.ItemsSource).Refresh();
            }
        }

        private void txtBoxResponsibility_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (listViewResponsibility.ItemsSource != null)
            {
                CollectionViewSource.GetDefaultView(listViewResponsibility.ItemsSource).Refresh();
            }
        }

        private bool ProjectFilter(object item)
        {
            // A case-insensitive substring test on the "code - name" text, so searching "ab"
            // matches a project with code "AB1" or a name containing "Lab".
            return String.IsNullOrEmpty(txtBoxProjectSearch.Text) || (item as Project).Text.IndexOf(txtBoxProjectSearch.Text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private bool ResponsbilityFilter(object item)
        {
            // Only the contact name is searched, case-insensitively.
            return String.IsNullOrEmpty(txtBoxResponsibility.Text) || (item as IssueResponsibility).IssueRespContactName.IndexOf(txtBoxResponsibility.Text, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
