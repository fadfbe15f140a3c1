/*
 * Collects a project, title, description, type, status, severity and responsibility for a new
 * issue or viewpoint, and passes them to the caller's saveViewPointCallBackIssue delegate once
 * every required field is set. Server lists are fetched through DMRepoDAL on BackgroundWorkers
 * owned by a ProgressBar window held in one shared field. The IsBusy check on that worker refuses
 * a second load while one runs, and results reach the list views through the Dispatcher. Values
 * saved locally are read on Loaded and applied on ContentRendered, where they preselect list items
 * or switch the project and responsibility areas to labels with a Change button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using UtilityClass;
using System.IO;
using System.Xml.Linq;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for IssueAndViewpointDetailsWindow.xaml
    /// </summary>
    public partial class IssueAndViewpointDetailsWindow : Window
    {
        /// <summary>
        /// Login result handed in by the creator of the window. It is read once, in
        /// Window_ContentRendered, where the exact value "success" selects the connected server
        /// header and any other value, null included, selects the disconnected one.
        /// </summary>
        string m_strAuthenticationResult;
        #region Methods and Variables
        public List<ProjectContact> allProjectContacts;

        /// <summary>
        /// The progress window for the current load. Each loader replaces it with a new ProgressBar
        /// whose BgWorker runs the fetch, and the worker handler closes it through the Dispatcher.
        /// The IsBusy check on its worker is what refuses a second load while one is running, so
        /// any new loader needs the same check before replacing this field.
        /// </summary>
        private ProgressBar m_formProgressBar;
        /// <summary>
        /// The two layouts of the project area, applied by the VisibleGroupBox setter. Inside this
        /// class the name GroupBox means this nested enum rather than the WPF control type, because
        /// nested types are found before imported namespaces.
        /// </summary>
        enum GroupBox
        {
            SelectaProject,
            SelectedProject
        }
        /// <summary>
        /// In this window these are written only on a successful Process click, right before the
        /// callback, so until then they hold empty strings.
        /// </summary>
        public string _strDescription = "";
        public string _strTitle = "";
        LocalDataXml localXml = new LocalDataXml();
        /// <summary>
        /// Project handed to the callback. btProcess_Click fills it from the saved project when the
        /// Selected Project panel is shown, or from the list selection otherwise.
        /// </summary>
        private Project _selectedProject;
        /// <summary>
        /// These hold the values passed to the callback. btProcess_Click refreshes them on every
        /// click from the current list selections or the saved responsibility, so they reflect the
        /// moment of the click rather than later list changes.
        /// </summary>
        public IssueType _selectedIssueType;
        public IssueSeverity _selectedIssueSeverity;
        public IssueStatus _selectedIssueStatus;
        public IssueResponsibility _selectedIssueResponsibility;
        /// <summary>
        /// One-shot flags that steer later loaders. _bProjectChange is set only by
        /// btnProject_Click, and _bLoadUnsavedData and _bLoadResp are set only when the user
        /// declines restoring saved data. Each is cleared by the code that reads it, so a flag set
        /// without a following load stays pending for the next one.
        /// </summary>
        public bool _bProjectChange = false;
        public bool _bLoadUnsavedData = false;
        public bool _bLoadResp = false;

        /// <summary>
        /// Saved selections from the local data. Window_ContentRendered assigns each one only when
        /// its saved part is not empty, otherwise it stays null. A non-null project or
        /// responsibility makes the loaders show the label panel, and non-null values are also used
        /// to preselect matching list items.
        /// </summary>
        public Project SelectedProjectfromXML;
        public IssueType SelectedIssueTypefromXML;
        public IssueStatus SelectedIssueStatusfromXML;
        public IssueSeverity SelectedIssueSeverityfromXML;
        public IssueResponsibility SelectedIssueRespfromXML;

        /// <summary>
        /// The locally saved form values, read in Window_Loaded. When the read fails or returns
        /// nothing this stays null, and Window_ContentRendered then starts a plain load with empty
        /// selections.
        /// </summary>
        public UserDetailsForIssueWithStatus _objUserDetailsForIssueWithStatus;

        /// <summary>
        /// Kind of item the window is creating. It picks the title length limit and is passed
        /// unchanged to the callback, in the failure call as well.
        /// </summary>
        public PMItem.SylaRoPmItemType _SylaRoPmItemType;

        /// <summary>
        /// Results of IsEmpty on each saved part, set in Window_ContentRendered. A true flag keeps
        /// the matching fromXML field null, and the project flag also helps decide whether a
        /// restore is offered after a failed flow.
        /// </summary>
        public bool _bIsEmptyProject = false;
        public bool _bIsEmptyStatus = false;
        public bool _bIsEmptyType = false;
        public bool _bIsEmptySeverity = false;
        public bool _bIsEmptyResp = false;
        private Project _objProject = new Project();
        private IssueResponsibility _objIssueResponsibility = new IssueResponsibility();
        private IssueSeverity _objIssueSeverity = new IssueSeverity();
        private IssueStatus _objIssueStatus = new IssueStatus();
        private IssueType _objIssueType = new IssueType();
        #endregion
        /// <summary>
        /// Stores the item kind and login result only. No server call is made here; loading starts
        /// in Window_ContentRendered through LoadUserDetails.
        /// </summary>
        public IssueAndViewpointDetailsWindow(PMItem.SylaRoPmItemType SylaRoPmItemType,string _strAuthenticationResult)
        {
            InitializeComponent();
            // This enables keyboard input when the WPF window is shown modelessly from a Windows
            // Forms host.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            _SylaRoPmItemType = SylaRoPmItemType;
            m_strAuthenticationResult = _strAuthenticationResult;
        }
        #region GroupBoxProject
        /// <summary>
        /// Starting value only. The VisibleGroupBox setter is not run at construction, so row
        /// heights and visibilities come from the XAML until a state is first assigned.
        /// </summary>
        GroupBox _visibleGroupBox = GroupBox.SelectaProject;
        /// <summary>
        /// Public access to the same field as _SylaRoPmItemType. txtBoxTitle_TextChanged reads the
        /// limit through this property, so changing it after construction also changes the title
        /// limit.
        /// </summary>
        public PMItem.SylaRoPmItemType SylaRoPmItemTypeObj { get { return _SylaRoPmItemType; } set { _SylaRoPmItemType = value; } }
        /// <summary>
        /// Switches the project area between the searchable list and the label. In each branch
        /// _visibleGroupBox is written last, so if a control access throws, the error is logged and
        /// the stored state keeps its old value even though some controls already changed.
        /// btProcess_Click reads this stored state to pick the project source.
        /// </summary>
        private GroupBox VisibleGroupBox
        {
            get
            {
                return _visibleGroupBox;
            }
            set
            {
                try
                {
                    // Each state sets the row heights together with the visibility. Collapsing a
                    // group box alone would leave its star rows taking space.
                    if (value == GroupBox.SelectaProject)
                    {
                        RowDef5.Height = new GridLength(1, GridUnitType.Star);
                        RowDef6.Height = new GridLength(1, GridUnitType.Star);
                        gpboxProject.Visibility = Visibility.Visible;
                        txtBoxProjectSearch.Visibility = Visibility.Visible;
                        listViewProjects.Visibility = Visibility.Visible;
                        // Choosing again hides the saved-project label and its Change button, so
                        // only the list is active.
                        grpBoxSelectedProject.Visibility = Visibility.Collapsed;
                        lblSelectedProject.Visibility = Visibility.Collapsed;
                        btnProject.Visibility = Visibility.Collapsed;
                        _visibleGroupBox = value;
                    }
                    if (value == GroupBox.SelectedProject)
                    {
                        RowDef5.Height = new GridLength(0);
                        RowDef6.Height = new GridLength(0);
                        gpboxProject.Visibility = Visibility.Collapsed;
                        grpBoxSelectedProject.Visibility = Visibility.Visible;
                        // The label shows the code in parentheses, followed by the name when one
                        // exists. For example, code P1 and name Tower gives "( P1 ) Tower".
                        if (SelectedProjectfromXML != null)
                        {
                            if(!string.IsNullOrEmpty(SelectedProjectfromXML.Name))
                                lblSelectedProject.Content = "( " + SelectedProjectfromXML.ProjectCode + " ) " + SelectedProjectfromXML.Name;
                            else
                                lblSelectedProject.Content = "( " + SelectedProjectfromXML.ProjectCode + " ) ";
                        }
                        // The Change button is what brings the list back, through
                        // btnProject_Click.
                        btnProject.Visibility = Visibility.Visible;
                        _visibleGroupBox = value;
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("IssueAndViewpointDetailsWindow", "VisibleGroupBox", ex.Message, LogType.ERROR);
                }
            }
        }
        #endregion

        #region GroupBoxResponsibility
        /// <summary>
        /// The two layouts of the responsibility area, the same as for the project area: a
        /// searchable contact list or a label with the saved contact.
        /// </summary>
        enum GroupBoxResponsibility
        {
            SelectResponsibility,
            SelectedResponsibility
        }
        /// <summary>
        /// As with the project area, this is only the initial value; the XAML layout stays until
        /// the setter runs.
        /// </summary>
        GroupBoxResponsibility _visibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
        /// <summary>
        /// Same pattern as VisibleGroupBox: each branch sets rows and visibility and then the
        /// stored state, and errors are logged with the state left unchanged. btProcess_Click reads
        /// this state to decide whether the list selection or the saved responsibility counts.
        /// </summary>
        private GroupBoxResponsibility VisibleGroupBoxResponsibility
        {
            get
            {
                return _visibleGroupBoxResponsibility;
            }
            set
            {
                try
                {
                    if (value == GroupBoxResponsibility.SelectResponsibility)
                    {
                        // Restores the star weights of the three responsibility rows to 1, 0.7 and
                        // 0.5, so the list area can grow again after the label panel shrank it.
                        RowDef27.Height = new GridLength(1, GridUnitType.Star);
                        RowDef28.Height = new GridLength(0.7, GridUnitType.Star);
                        RowDef29.Height = new GridLength(0.5, GridUnitType.Star);
                        grpBoxResponsibility.Visibility = Visibility.Visible;
                        grpBoxSelectedResponsibility.Visibility = Visibility.Collapsed;
                        btnResponsibility.Visibility = Visibility.Collapsed;
                        _visibleGroupBoxResponsibility = value;
                    }
                    if (value == GroupBoxResponsibility.SelectedResponsibility)
                    {
                        // Only two of the three responsibility rows are zeroed. The third stays at
                        // 0.5*, which keeps the space below.
                        RowDef27.Height = new GridLength(0);
                        RowDef28.Height = new GridLength(0);
                        grpBoxResponsibility.Visibility = Visibility.Collapsed;
                        grpBoxSelectedResponsibility.Visibility = Visibility.Visible;
                        // With no saved responsibility the label keeps whatever text it had
                        // before. Only the contact name is shown, not its code.
                        if (SelectedIssueRespfromXML != null)
                        {

                            lblSelectedResponsibility.Content = SelectedIssueRespfromXML.IssueRespContactName;
                        }

                        btnResponsibility.Visibility = Visibility.Visible;
                        _visibleGroupBoxResponsibility = value;
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("IssueAndViewpointDetailsWindow", "VisibleGroupBoxResponsibility", ex.Message, LogType.ERROR);
                }
            }
        }
        #endregion

        /// <summary>
        /// Win32 message number for a left-button press outside the client area, and the hit-test
        /// value that marks the title bar. DockPanel_MouseDown uses them together.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Win32 calls used for dragging. ReleaseCapture drops the mouse capture WPF took on the
        /// press, and SendMessage delivers the title-bar press to the native window handle.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();
        /// <summary>
        /// To Drag the UI with mouse click on upper panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ReleaseCapture();
                // Releasing mouse capture and sending a caption-hit non-client button-down message
                // lets Windows start a native window drag from this panel.
                SendMessage(new WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "DockPanel_MouseDown", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To refresh the project list to filter project on entering text
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBoxProjectSearch_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Refresh makes the default view run ProjectFilter again over every project, so
                // the list narrows or widens with each keystroke. The filter reads
                // txtBoxProjectSearch.Text itself, so nothing is passed here.
                CollectionViewSource.GetDefaultView(listViewProjects.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "txtBoxProjectSearch_TextChanged", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// To Minimize Window on click of minimize button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "btnMinimize_Click", ex.Message, LogType.ERROR);
            }
        }
        /// <summary>
        /// To maximize window on click of maximize buttom
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "btnMaximize_Click", ex.Message, LogType.ERROR);
            }
        }
        /// <summary>
        /// To Close Window on click of close button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes at once, without the confirmation that btCancel_Click asks for.
            Close();
        }

        /// <summary>
        /// Set by the code that opens this window. Arguments go in this order: project,
        /// description, title, item kind, then type, severity, status and responsibility, so
        /// description comes before title. The bool it returns is not read here, and the window
        /// does not close itself after calling it.
        /// </summary>
        public Func<Project, string, string, PMItem.SylaRoPmItemType, IssueType, IssueSeverity, IssueStatus, IssueResponsibility, bool> saveViewPointCallBackIssue;
        /// <summary>
        /// To save process data on Process Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ErrorMessage = new List<string>();
                string message = "Please provide ";
                string ErrorField = string.Empty;
                // The as casts give null both when nothing is selected and when the selected item
                // has another type, and either case is reported as missing below.
                _selectedIssueSeverity = lvSeverityList.SelectedItem as IssueSeverity;
                _selectedIssueStatus = lvStatusList.SelectedItem as IssueStatus;
                _selectedIssueType = lvTypeList.SelectedItem as IssueType;

                // Which project source counts depends on the panel shown: the list selection while
                // choosing, or the saved project once the Selected Project panel is visible.
                if (VisibleGroupBox == GroupBox.SelectaProject)
                {
                    // While choosing, only the list selection counts; a saved project in
                    // SelectedProjectfromXML does not satisfy this check.
                    if (listViewProjects.SelectedItem == null)
                    {
                        ErrorMessage.Add("Project");
                    }
                }
                else if (VisibleGroupBox == GroupBox.SelectedProject)
                {
                    if (SelectedProjectfromXML == null)
                    {

                        ErrorMessage.Add("Project");
                    }
                }


                // A title made only of spaces passes, since only null or empty text is reported.
                if (string.IsNullOrEmpty(txtBoxTitle.Text))
                {
                    ErrorMessage.Add("Title");
                }
                if (_selectedIssueType == null)
                {
                    ErrorMessage.Add("Type");
                }
                if (_selectedIssueStatus == null)
                {
                    ErrorMessage.Add("Status");
                }
                if (_selectedIssueSeverity == null)
                {
                    ErrorMessage.Add("Severity");
                }

                // Responsibility follows the same rule as the project: the list selection, or the
                // saved value when the Selected Responsibility panel is shown.
                if (VisibleGroupBoxResponsibility == GroupBoxResponsibility.SelectResponsibility)
                {
                    if (listViewResponsibility.SelectedItem == null)
                    {
                        ErrorMessage.Add("Responsibility");
                    }
                }
                else if (VisibleGroupBoxResponsibility == GroupBoxResponsibility.SelectedResponsibility)
                {
                    if (SelectedIssueRespfromXML == null)
                    {

                        ErrorMessage.Add("Responsibility");
                    }
                }

                // The message lists the missing fields in the order they were checked. For
                // example, ["Title","Type","Status"] gives "Please provide Title, Type && Status",
                // and a single item gives "Please provide Title".
                if (ErrorMessage.Any())
                {
                    if (ErrorMessage.Count == 1)
                    {
                        ErrorField += ErrorMessage[0];
                    }
                    else
                    {
                        // With two missing fields the second is also the last, so no comma
                        // appears: [Project, Title] gives "Project && Title".
                        for (int index = 0; index < ErrorMessage.Count; index++)
                        {
                            if (index == 0)
                            {
                                ErrorField += string.Format("{0}", ErrorMessage[index]);
                            }
                            else if (index == ErrorMessage.Count - 1)
                            {
                                ErrorField += string.Format("{0}{1}", " && ", ErrorMessage[index]);
                            }
                            else
                            {
                                ErrorField += string.Format("{0}{1}", ", ", ErrorMessage[index]);
                            }
                        }
                    }
                    // The form stays open with its input intact, and nothing is handed to the
                    // caller until every listed field is given.
                    ErrorBox.ShowError("SylaRo", message+ ErrorField, System.Drawing.SystemIcons.Error);
                    return;
                }
                else
                {
                    // The project passed on follows the panel shown at validation, so a list
                    // selection left over from before the saved project was shown is ignored.
                    if (VisibleGroupBox == GroupBox.SelectedProject)
                    {
                        if(SelectedProjectfromXML!=null)
                        {
                            _selectedProject = SelectedProjectfromXML;
                        }
                    }
                    else if (VisibleGroupBox == GroupBox.SelectaProject)
                    {
                        _selectedProject = listViewProjects.SelectedItem as Project;
                    }

                    if (VisibleGroupBoxResponsibility == GroupBoxResponsibility.SelectResponsibility)
                    {
                        _selectedIssueResponsibility = listViewResponsibility.SelectedItem as IssueResponsibility;
                    }
                    else if (VisibleGroupBoxResponsibility == GroupBoxResponsibility.SelectedResponsibility)
                    {
                        if (SelectedIssueRespfromXML != null)
                        {
                            _selectedIssueResponsibility = SelectedIssueRespfromXML;
                        }
                    }
                    // This repeats the project, title, severity, status and type checks already
                    // made above. Responsibility is not rechecked, so it may be null if the list
                    // selection was not an IssueResponsibility.
                    if (_selectedProject != null && !string.IsNullOrEmpty(txtBoxTitle.Text) && _selectedIssueSeverity != null && _selectedIssueStatus != null && _selectedIssueType != null)
                    {
                        // Title and description are copied only now. The description may be empty,
                        // since it is not among the checked fields.
                        _strDescription = txtBoxDescription.Text;
                        _strTitle = txtBoxTitle.Text;
                        saveViewPointCallBackIssue(_selectedProject, _strDescription, _strTitle, _SylaRoPmItemType, _selectedIssueType, _selectedIssueSeverity, _selectedIssueStatus,_selectedIssueResponsibility);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorBox.ShowError("SylaRo", "An error occured", System.Drawing.SystemIcons.Error);
                // On any exception the caller still gets a callback with all nulls except the item
                // type, so it can tell that the save failed. If the callback itself is null, this
                // line throws out of the handler.
                saveViewPointCallBackIssue(null, null, null, _SylaRoPmItemType, null, null, null, null);
                Log.WriteLog("IssueAndViewpointDetailsWindow", "Window_Loaded", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Loaded fires before ContentRendered, so the saved details are in place when
        /// ContentRendered reads them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The issue form values saved by a failed create, offered back in ContentRendered.
                _objUserDetailsForIssueWithStatus = new LocalDataXml().GetUserDetails();
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "Window_Loaded", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To fetch projects from DB
        /// </summary>
        void GetProjects()
        {
            // Called from worker_FetchProjects and worker_LoadUserDetails on a worker thread, so
            // the server call runs off the UI thread and only the list updates below are
            // marshalled.
            try
            {
                string result, errCode, errMsg;
                DMRepoDAL objDmRepoDal = new DMRepoDAL();
                var projects = objDmRepoDal.GetProjectList(ConfigurationHandler.userName, ConfigurationHandler.password, out result, out errCode, out errMsg);
                // A failed fetch stays null for the check below, which shows the failure message.
                projects = projects?.OrderBy(x => x.Name).ToList();
                // GetProjects is called from a BackgroundWorker, so the UI updates are marshalled
                // through the Dispatcher unless this already runs on the UI thread. Both branches
                // apply the same logic.
                if (this.Dispatcher.CheckAccess())
                {
                    // A null list or any result other than "success" tells the user and closes the
                    // whole window.
                    if (projects == null || result != "success")
                    {
                        MessageBox.Show("Some problem occurred while fetching projects. Please, try again.");
                        Close();
                    }
                    else
                    {
                        // A new ItemsSource gets a new default view, so the search filter has to
                        // be attached again after every assignment. Text already in the search box
                        // applies at once.
                        listViewProjects.ItemsSource = projects;
                        var view = (CollectionView)CollectionViewSource.GetDefaultView(listViewProjects.ItemsSource);
                        view.Filter = ProjectFilter;
                    }
                    // Preselection needs a saved project with non-empty Text, and it is skipped
                    // when the user declined restoring saved data.
                    if (listViewProjects != null && SelectedProjectfromXML != null && !string.IsNullOrEmpty(SelectedProjectfromXML.Text) && !_bLoadUnsavedData)
                    {
                        // A saved project matches a list item only when ID, code and name are all
                        // equal. If the name was renamed on the server, the saved project is not
                        // preselected.
                        int index = projects.FindIndex(i => i.ID == SelectedProjectfromXML.ID && i.ProjectCode == SelectedProjectfromXML.ProjectCode && i.Name == SelectedProjectfromXML.Name);
                        if (index != -1)
                        {
                            // Setting SelectedIndex raises listViewProjects_SelectionChanged,
                            // which checks _bProjectChange before fetching responsibilities for
                            // this project.
                            listViewProjects.SelectedIndex = index;
                            listViewProjects.ScrollIntoView(listViewProjects.Items[index]);
                            listViewProjects.Items.Refresh();
                        }
                    }
                }
                else
                {
                    // Dispatcher.Invoke blocks the worker until this block finishes on the UI
                    // thread, so the caller closes the progress bar only after the list is filled.
                    this.Dispatcher.Invoke(() => {
                        if (projects == null || result != "success")
                        {
                            MessageBox.Show("Some problem occurred while fetching projects. Please, try again.");
                            Close();
                        }
                        else
                        {
                            listViewProjects.ItemsSource = projects;
                            var view = (CollectionView)CollectionViewSource.GetDefaultView(listViewProjects.ItemsSource);
                            view.Filter = ProjectFilter;
                        }
                        if (listViewProjects != null && SelectedProjectfromXML != null && !string.IsNullOrEmpty(SelectedProjectfromXML.Text) && !_bLoadUnsavedData)
                        {
                            int index = projects.FindIndex(i => i.ID == SelectedProjectfromXML.ID && i.ProjectCode == SelectedProjectfromXML.ProjectCode && i.Name == SelectedProjectfromXML.Name);
                            if (index != -1)
                            {
                                listViewProjects.SelectedIndex = index;
                                listViewProjects.ScrollIntoView(listViewProjects.Items[index]);
                                listViewProjects.Items.Refresh();
                            }
                        }
                    });
                }               
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "GetProjects", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Background worker related function to fetch projects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_FetchProjects(object sender, DoWorkEventArgs e)
        {
            // GetProjects logs its own exceptions, so this catch covers failures in closing the
            // progress bar. The close goes through the Dispatcher because the bar is a window
            // owned by the UI thread.
            try
            {
                GetProjects();
                this.Dispatcher.Invoke(() => {
                    m_formProgressBar.Close();
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => {
                    m_formProgressBar.Close();
                });
                Log.WriteLog("IssueAndViewpointDetailsWindow", "worker_FetchProjects", ex.Message, LogType.ERROR);
            }
        }
        /// <summary>
        /// To get Issue Details
        /// </summary>
        private void FetchIssueDetailsFromServer()
        {
            try
            {
                // Only one ProgressBar worker runs at a time. A second load request while one is
                // busy is refused with a message instead of being queued.
                if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
                {
                    MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                    return;
                }
                // The progress window is created, shown and started inside Dispatcher.Invoke, so
                // this method can also be reached from a non-UI thread. Owner is set after Show,
                // as in the other loaders.
                this.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar = new ProgressBar();
                    m_formProgressBar.LabelMsg.Content = "Loading Issue Details";
                    m_formProgressBar.BgWorker.DoWork += new DoWorkEventHandler(worker_GetIssueDetails);
                    m_formProgressBar.Show();
                    m_formProgressBar.Owner = this;
                    m_formProgressBar.BgWorker.RunWorkerAsync();
                });
               
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "FetchIssueDetails", ex.Message, LogType.ERROR);
            }
        }

        void GetIssueDetails()
        {
            try
            {

                string resultIssueDetails, errCodeIssueDetails, errMsgIssueDetails;
                DMRepoDAL objDmRepoDalIssueDetails = new DMRepoDAL();
                // One server call returns all three lookup lists: Item1 holds statuses, Item2
                // severities and Item3 types. That is why the assignments below are not in tuple
                // order.
                Tuple<List<IssueStatus>, List<IssueSeverity>, List<IssueType>> _issueDetails = objDmRepoDalIssueDetails.GetMandatoryFieldsforIssue(ConfigurationHandler.userName, ConfigurationHandler.password, out resultIssueDetails, out errCodeIssueDetails, out errMsgIssueDetails);

                // From a worker thread CheckAccess is false, and the Invoke branch below repeats
                // the same steps on the UI thread.
                if (this.Dispatcher.CheckAccess())
                {
                    if (resultIssueDetails != "success")
                    {
                        // On a failed call the type, status and severity lists keep their previous
                        // contents and the window stays open.
                        ErrorBox.Show("SylaRo ECM", "Some problem occurred while fetching Issue Details. Please, try again.", errMsgIssueDetails, System.Drawing.SystemIcons.Error);
                    }
                    else
                    {
                        // Close does not end this method. The remaining lists are still assigned
                        // after each Close call.
                        if (_issueDetails.Item3 == null)
                        {
                            MessageBox.Show("Some problem occurred while fetching Issue Types. Please, try again.");
                            Close();
                        }
                        else
                        {
                            lvTypeList.ItemsSource = _issueDetails.Item3;
                        }
                        if (_issueDetails.Item1 == null)
                        {
                            MessageBox.Show("Some problem occurred while fetching Issue Status. Please, try again.");
                            Close();
                        }
                        else
                        {
                            lvStatusList.ItemsSource = _issueDetails.Item1;
                        }
                        if (_issueDetails.Item2 == null)
                        {
                            MessageBox.Show("Some problem occurred while fetching Issue Severity. Please, try again.");
                            Close();
                        }
                        else
                        {
                            lvSeverityList.ItemsSource = _issueDetails.Item2;
                        }
                    }
                    // These lookups run even when the fetch failed. A null list then throws, and
                    // the exception is logged by the outer catch.
                    if (SelectedIssueTypefromXML != null && !string.IsNullOrEmpty(SelectedIssueTypefromXML.IssueTypeDesc) && !string.IsNullOrEmpty(SelectedIssueTypefromXML.IssueTypeCode) && !_bLoadUnsavedData)
                    {
                        // A saved type is matched on both description and code, so a type whose
                        // description changed on the server is not preselected.
                        var indexType = _issueDetails.Item3.FindIndex(i => i.IssueTypeDesc == SelectedIssueTypefromXML.IssueTypeDesc && i.IssueTypeCode == SelectedIssueTypefromXML.IssueTypeCode);

                        if (indexType != -1)
                        {
                            lvTypeList.SelectedIndex = indexType;
                        }
                    }
                    if (SelectedIssueStatusfromXML != null && !string.IsNullOrEmpty(SelectedIssueStatusfromXML.IssueStatusDesc) && !string.IsNullOrEmpty(SelectedIssueStatusfromXML.IssueStatusCode) && !_bLoadUnsavedData)
                    {
                        var indexStatus = _issueDetails.Item1.FindIndex(i => i.IssueStatusCode == SelectedIssueStatusfromXML.IssueStatusCode && i.IssueStatusDesc == SelectedIssueStatusfromXML.IssueStatusDesc);

                        if (indexStatus != -1)
                        {
                            lvStatusList.SelectedIndex = indexStatus;
                        }
                    }
                    if (SelectedIssueSeverityfromXML != null && !string.IsNullOrEmpty(SelectedIssueSeverityfromXML.IssueSeverityDesc) && !string.IsNullOrEmpty(SelectedIssueSeverityfromXML.IssueSeverityCode) && !_bLoadUnsavedData)
                    {
                        var indexSeverity = _issueDetails.Item2.FindIndex(i => i.IssueSeverityCode == SelectedIssueSeverityfromXML.IssueSeverityCode && i.IssueSeverityDesc == SelectedIssueSeverityfromXML.IssueSeverityDesc);

                        if (indexSeverity != -1)
                        {
                            lvSeverityList.SelectedIndex = indexSeverity;
                        }
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(() => {
                        if (resultIssueDetails != "success")
                        {
                            ErrorBox.Show("SylaRo ECM", "Some problem occurred while fetching Issue Details. Please, try again.", errMsgIssueDetails, System.Drawing.SystemIcons.Error);
                        }
                        else
                        {
                            if (_issueDetails.Item3 == null)
                            {
                                MessageBox.Show("Some problem occurred while fetching Issue Types. Please, try again.");
                                Close();
                            }
                            else
                            {
                                lvTypeList.ItemsSource = _issueDetails.Item3;
                            }
                            if (_issueDetails.Item1 == null)
                            {
                                MessageBox.Show("Some problem occurred while fetching Issue Status. Please, try again.");
                                Close();
                            }
                            else
                            {
                                lvStatusList.ItemsSource = _issueDetails.Item1;
                            }
                            if (_issueDetails.Item2 == null)
                            {
                                MessageBox.Show("Some problem occurred while fetching Issue Severity. Please, try again.");
                                Close();
                            }
                            else
                            {
                                lvSeverityList.ItemsSource = _issueDetails.Item2;
                            }
                        }
                        if (SelectedIssueTypefromXML != null && !string.IsNullOrEmpty(SelectedIssueTypefromXML.IssueTypeDesc) && !string.IsNullOrEmpty(SelectedIssueTypefromXML.IssueTypeCode) && !_bLoadUnsavedData)
                        {
                            var indexType = _issueDetails.Item3.FindIndex(i => i.IssueTypeDesc == SelectedIssueTypefromXML.IssueTypeDesc && i.IssueTypeCode == SelectedIssueTypefromXML.IssueTypeCode);

                            if (indexType != -1)
                            {
                                lvTypeList.SelectedIndex = indexType;
                            }
                        }
                        if (SelectedIssueStatusfromXML != null && !string.IsNullOrEmpty(SelectedIssueStatusfromXML.IssueStatusDesc) && !string.IsNullOrEmpty(SelectedIssueStatusfromXML.IssueStatusCode) && !_bLoadUnsavedData)
                        {
                            var indexStatus = _issueDetails.Item1.FindIndex(i => i.IssueStatusCode == SelectedIssueStatusfromXML.IssueStatusCode && i.IssueStatusDesc == SelectedIssueStatusfromXML.IssueStatusDesc);

                            if (indexStatus != -1)
                            {
                                lvStatusList.SelectedIndex = indexStatus;
                            }
                        }
                        if (SelectedIssueSeverityfromXML != null && !string.IsNullOrEmpty(SelectedIssueSeverityfromXML.IssueSeverityDesc) && !string.IsNullOrEmpty(SelectedIssueSeverityfromXML.IssueSeverityCode) && !_bLoadUnsavedData)
                        {
                            var indexSeverity = _issueDetails.Item2.FindIndex(i => i.IssueSeverityCode == SelectedIssueSeverityfromXML.IssueSeverityCode && i.IssueSeverityDesc == SelectedIssueSeverityfromXML.IssueSeverityDesc);

                            if (indexSeverity != -1)
                            {
                                lvSeverityList.SelectedIndex = indexSeverity;
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "GetIssueDetails", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Worker handler started only by FetchIssueDetailsFromServer. The bar is closed through
        /// the Dispatcher after GetIssueDetails returns, whether or not its fetch succeeded.
        /// </summary>
        private void worker_GetIssueDetails(object sender, DoWorkEventArgs e)
        {
            try
            {
                GetIssueDetails();
                this.Dispatcher.Invoke(() => {
                    m_formProgressBar.Close();
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => {
                    m_formProgressBar.Close();
                });
                Log.WriteLog("IssueAndViewpointDetailsWindow", "worker_GetIssueDetails", ex.Message, LogType.ERROR);
            }
            finally
            {
                // The flag is reset even on failure, so a later load of issue details preselects
                // saved values again.
                _bLoadUnsavedData = false;
            }

        }

        /// <summary>
        /// To filter project in the list when text is entered in search box
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool ProjectFilter(object item)
        {
            try
            {
                // An empty search keeps every project. Otherwise a project stays when the search
                // text appears anywhere in its Text, ignoring case: searching tow keeps "Tower
                // Block", since IndexOf returns 0.
                if (String.IsNullOrEmpty(txtBoxProjectSearch.Text))
                    return true;
                else
                    return ((item as Project).Text.IndexOf(txtBoxProjectSearch.Text, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "ProjectFilter", ex.Message, LogType.ERROR);
                // On an error, such as an item that is not a Project, the item is kept visible
                // rather than hidden.
                return true;
            }
        }

        /// <summary>
        /// To GetResponsibility List of the selected Project
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewProjects_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared selection returns here, but the finally block still runs, so even a
                // deselection uses up a pending _bProjectChange.
                if (listViewProjects.SelectedItem == null)
                {
                    return;
                }
                // _bProjectChange is set by the Change button before the project list reloads.
                // Resetting ItemsSource can raise SelectionChanged, and the flag suppresses one
                // responsibility reload, so the current responsibility panel is not reset at that
                // point. The finally block clears the flag after every change.
                if (!_bProjectChange)
                {
                    // Choosing a new project invalidates any shown responsibility, so the list
                    // view is restored before the new list is fetched.
                    VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
                    Project objProject = listViewProjects.SelectedItem as Project;
                    // The ID is sent as a string because it travels as the worker argument, which
                    // worker_FetchResponsibilityForIssue casts back to string.
                    string id = objProject.ID.ToString();
                    GetResponsibilityList(id);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "listViewProjects_SelectionChanged", ex.Message, LogType.ERROR);
            }
            finally
            {
                _bProjectChange = false;
            }
        }

        /// <summary>
        /// Starts a responsibility fetch for the given project ID on a new progress window. If
        /// another load is busy, the request is dropped after a message.
        /// </summary>
        void GetResponsibilityList(string ProjectID)
        {
            try
            {
                if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
                {
                    MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                    return;
                }
                // The field is replaced for each operation. The worker handler closes whichever
                // bar is current, which is this one as long as the busy guard holds.
                m_formProgressBar = new ProgressBar();
                m_formProgressBar.LabelMsg.Content = "Loading Responsibility";
                m_formProgressBar.BgWorker.DoWork += new DoWorkEventHandler(worker_FetchResponsibilityForIssue);
                m_formProgressBar.Show();
                m_formProgressBar.Owner = this;
                // The project ID is passed as the worker argument and read back as a string in
                // worker_FetchResponsibilityForIssue.
                m_formProgressBar.BgWorker.RunWorkerAsync(ProjectID);
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "GetResponsibilityList", ex.Message, LogType.ERROR);
            }
        }

        private void GetResponsibility(string ProjectId)
        {
            try
            {

                string resultIssueResp, errCodeIssueResp, errMsgIssueResp;
                DMRepoDAL objDmRepoDalIssueResp = new DMRepoDAL();
                // The request is scoped by the project ID and the issue object code from
                // configuration, using the stored login.
                List<IssueResponsibility> _issueRespList = objDmRepoDalIssueResp.GetResponsibilityforIssue(ConfigurationHandler.userName, ConfigurationHandler.password, ProjectId, ConfigurationHandler.ISSUE_OBJECT_CODE, out resultIssueResp, out errCodeIssueResp, out errMsgIssueResp);
                // ErrorBox is shown from the worker thread here, and the list is cleared on the UI
                // thread, so a failed fetch leaves no stale contacts from another project.
                if (resultIssueResp != "success")
                {
                    ErrorBox.Show("SylaRo ECM", resultIssueResp, errMsgIssueResp, System.Drawing.SystemIcons.Error);
                    this.Dispatcher.Invoke(() => {
                        listViewResponsibility.ItemsSource = null;
                        listViewResponsibility.Items.Refresh();
                    });
                }
                else
                {
                    // worker_FetchResponsibilityForIssue and worker_LoadUserDetails both call this
                    // on a worker thread, so the Invoke branch is the one normally taken. The
                    // direct branch covers a call made on the UI thread.
                    if (this.Dispatcher.CheckAccess())
                    {

                        if (_issueRespList == null)
                        {
                            MessageBox.Show("Some problem occurred while fetching Responsibilty. Please, try again.");
                            // As with the project list, a null contact list after a success result
                            // closes the window.
                            Close();
                        }
                        else
                        {
                            // The responsibility search filter is attached to the new default
                            // view, as ProjectFilter is for projects.
                            listViewResponsibility.ItemsSource = _issueRespList;
                            var view = (CollectionView)CollectionViewSource.GetDefaultView(listViewResponsibility.ItemsSource);
                            view.Filter = ResponsbilityFilter;

                        }
                        if (_issueRespList != null && SelectedIssueRespfromXML != null && !string.IsNullOrEmpty(SelectedIssueRespfromXML.IssueRespContactName) && !string.IsNullOrEmpty(SelectedIssueRespfromXML.IssueRespContactCode) && !_bLoadResp)
                        {
                            // The ProjectId comparison sits inside the FindIndex predicate, so it
                            // is evaluated once per item. A saved responsibility without a saved
                            // project is looked for in the chosen project.
                            var indexType = _issueRespList.FindIndex(i => i.IssueRespContactCode == SelectedIssueRespfromXML.IssueRespContactCode && i.IssueRespContactName == SelectedIssueRespfromXML.IssueRespContactName && (SelectedProjectfromXML == null || ProjectId==SelectedProjectfromXML.ID.ToString()));
                            if (indexType != -1)
                            {
                                // This only preselects the saved contact in the list. The label
                                // panel is chosen separately in worker_LoadUserDetails.
                                listViewResponsibility.SelectedIndex = indexType;
                                listViewResponsibility.ScrollIntoView(listViewResponsibility.Items[indexType]);
                                listViewResponsibility.Items.Refresh();
                            }
                        }
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() => {
                            if (_issueRespList == null)
                            {
                                MessageBox.Show("Some problem occurred while fetching Responsibilty. Please, try again.");
                                Close();
                            }
                            else
                            {
                                listViewResponsibility.ItemsSource = _issueRespList;
                                var view = (CollectionView)CollectionViewSource.GetDefaultView(listViewResponsibility.ItemsSource);
                                view.Filter = ResponsbilityFilter;

                            }
                            // In this branch the project check runs before FindIndex. A saved
                            // responsibility without a saved project is looked for in the chosen
                            // project.
                            if (_issueRespList != null && SelectedIssueRespfromXML != null && !string.IsNullOrEmpty(SelectedIssueRespfromXML.IssueRespContactName) && !string.IsNullOrEmpty(SelectedIssueRespfromXML.IssueRespContactCode) && !_bLoadResp && (SelectedProjectfromXML == null || ProjectId == SelectedProjectfromXML.ID.ToString()))
                            {
                                var indexType = _issueRespList.FindIndex(i => i.IssueRespContactCode == SelectedIssueRespfromXML.IssueRespContactCode && i.IssueRespContactName == SelectedIssueRespfromXML.IssueRespContactName);
                                if (indexType != -1)
                                {
                                    listViewResponsibility.SelectedIndex = indexType;
                                    listViewResponsibility.ScrollIntoView(listViewResponsibility.Items[indexType]);
                                    listViewResponsibility.Items.Refresh();
                                }
                            }
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "GetResponsibility", ex.Message, LogType.ERROR);
            }
            finally {
                // The flag is reset after every responsibility fetch, so only the first fetch
                // after declining restore skips preselection.
                _bLoadResp = false;
            }

        }

        /// <summary>
        /// Worker handler for GetResponsibilityList; the argument is the project ID string given to
        /// RunWorkerAsync. GetResponsibility catches its own exceptions, so the normal path here is
        /// the one that closes the bar.
        /// </summary>
        private void worker_FetchResponsibilityForIssue(object sender, DoWorkEventArgs e)
        {
            try
            {
                string ProjectId = (string)e.Argument;
                GetResponsibility(ProjectId);
                this.Dispatcher.Invoke(() => {
                    m_formProgressBar.Close();
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => {
                    m_formProgressBar.Close();
                });
                Log.WriteLog("IssueAndViewpointDetailsWindow", "listViewProjects_SelectionChanged", ex.Message, LogType.ERROR);
            }
        }
        /// <summary>
        /// To handle cancel button functionality
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                bool _bcheckUserDetails = false;
                if (_bcheckUserDetails == false)
                {
                    // The question uses the Windows Forms message box. Only Yes closes the window;
                    // No leaves every field as it was.
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Are you sure you want to cancel?", "SylaRo", System.Windows.Forms.MessageBoxButtons.YesNo);
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        this.Close();
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "btCancel_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// To check if user has pressed done button later
        /// </summary>
        /// <returns></returns>
        bool CheckUserDetails()
        {
            bool result = false;
            try
            {

                return result;
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "CheckUserDetails", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
                return result;
            }
        }

        /// <summary>
        /// To limit the characters of description text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBoxDescription_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // The description is capped at 4000 characters. Text pasted past the limit is cut
                // to the first 4000, which raises TextChanged once more within the limit.
                if (txtBoxDescription.Text.Length > 4000)
                {
                    MessageBox.Show("Maximum limit reached");
                    // Remove(4000) keeps characters 0 to 3999. A paste that makes 4010 characters
                    // loses its last 10, and the caret moves to position 4000.
                    txtBoxDescription.Text = txtBoxDescription.Text.Remove(4000);
                    txtBoxDescription.CaretIndex = txtBoxDescription.Text.Length;
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "txtBoxDescription_TextChanged", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// To limit the characters of title text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBoxTitle_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // The title limit depends on the item type: 60 characters for an Issue and 200 for
                // a Viewpoint. Other types have no limit.
                if (SylaRoPmItemTypeObj == PMItem.SylaRoPmItemType.Issue)
                {
                    if (txtBoxTitle.Text.Length > 60)
                    {
                        MessageBox.Show("Maximum limit reached");
                        // Substring(0, 60) keeps the first 60 characters, so a 65-character paste
                        // loses its last 5. Setting Text raises TextChanged again, and 60 is
                        // within the limit, so it stops there. Handled keeps the routed event from
                        // reaching handlers further up.
                        txtBoxTitle.Text = txtBoxTitle.Text.Substring(0, 60);
                        txtBoxTitle.CaretIndex = txtBoxTitle.Text.Length;
                        e.Handled = true;
                        return;
                    }
                }
                else if (SylaRoPmItemTypeObj == PMItem.SylaRoPmItemType.Viewpoint)
                {
                    if (txtBoxTitle.Text.Length > 200)
                    {
                        MessageBox.Show("Maximum limit reached");
                        // Same trimming for a viewpoint, with 200 as the limit.
                        txtBoxTitle.Text = txtBoxTitle.Text.Substring(0, 200);
                        txtBoxTitle.CaretIndex = txtBoxTitle.Text.Length;
                        e.Handled = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "txtBoxTitle_TextChanged", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        private void btnProject_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Showing the selection panel before setting the flag and reloading keeps the old
                // selection out of the responsibility reload. See
                // listViewProjects_SelectionChanged.
                VisibleGroupBox = GroupBox.SelectaProject;
                _bProjectChange = true;
                // Reloads the project list on a worker. GetProjects may then preselect the saved
                // project in the list.
                GetProjectsList();
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "btnProject_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // Saved details are only applied here, after the first render, so the window is on
                // screen before the prompt and the progress bar appear.
                if (_objUserDetailsForIssueWithStatus != null)
                {
                    // IsEmpty is checked on each saved part so that empty parts are not taken as
                    // real selections.
                    _bIsEmptyProject = _objUserDetailsForIssueWithStatus.project.IsEmpty();
                    _bIsEmptyResp = _objUserDetailsForIssueWithStatus.IssueResp.IsEmpty();
                    _bIsEmptySeverity = _objUserDetailsForIssueWithStatus.IssueSeverity.IsEmpty();
                    _bIsEmptyStatus = _objUserDetailsForIssueWithStatus.IssueStatus.IsEmpty();
                    _bIsEmptyType = _objUserDetailsForIssueWithStatus.IssueType.IsEmpty();

                    if (!_bIsEmptyProject)
                    {
                        SelectedProjectfromXML = _objUserDetailsForIssueWithStatus.project;
                    }
                    if (!_bIsEmptyResp)
                    {
                        SelectedIssueRespfromXML = _objUserDetailsForIssueWithStatus.IssueResp;
                    }
                    if (!_bIsEmptySeverity)
                    {
                        SelectedIssueSeverityfromXML = _objUserDetailsForIssueWithStatus.IssueSeverity;
                    }
                    if (!_bIsEmptyStatus)
                    {
                        SelectedIssueStatusfromXML = _objUserDetailsForIssueWithStatus.IssueStatus;
                    }
                    if (!_bIsEmptyType)
                    {
                        SelectedIssueTypefromXML = _objUserDetailsForIssueWithStatus.IssueType;
                    }

                    // The saved flow status decides the path. Success loads with saved selections,
                    // failure may offer to restore everything, and any other value shows both
                    // lists before loading.
                    var Flowstatus = _objUserDetailsForIssueWithStatus.Flowstatus;

                    if (Flowstatus == ConfigurationHandler.FLOW_SUCCESS)
                    {
                        // Status false keeps the saved selections but leaves the title and
                        // description boxes empty.
                        LoadUserDetails(false);

                    }
                    else if (Flowstatus == ConfigurationHandler.FLOW_FAILURE)
                    {

                        // The prompt to restore is shown when any of title, description, project,
                        // severity status or status description is filled, or when a type
                        // description is present. A null IssueSeverity, IssueStatus or IssueType
                        // here throws and is caught by the outer handler, which skips the
                        // server-status header update below.
                        if (!(string.IsNullOrEmpty(_objUserDetailsForIssueWithStatus.Title) &&
                            string.IsNullOrEmpty(_objUserDetailsForIssueWithStatus.Description) &&
                            _bIsEmptyProject &&
                            string.IsNullOrEmpty(_objUserDetailsForIssueWithStatus.IssueSeverity.IssueSeverityDesc) &&
                            string.IsNullOrEmpty(_objUserDetailsForIssueWithStatus.IssueStatus.IssueStatusDesc))
                            || !string.IsNullOrEmpty(_objUserDetailsForIssueWithStatus.IssueType.IssueTypeDesc))
                        {


                            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("We found some unsaved data from your last operation. \n\nDo you want to load it?", "SylaRo", System.Windows.Forms.MessageBoxButtons.YesNo);
                            if (result == System.Windows.Forms.DialogResult.Yes)
                            {
                                // Yes restores the saved selections and, through status true, the
                                // saved title and description.
                                LoadUserDetails(true);
                            }
                            else
                            {
                                // Answering No sets both flags so that the saved selections are
                                // not preselected in the project, type, status, severity and
                                // responsibility lists. The loaders clear each flag again in their
                                // finally blocks.
                                _bLoadUnsavedData = true;
                                _bLoadResp = true;
                                LoadUserDetails(false);
                            }
                        }
                    }
                    else
                    {
                        // LoadUserDetails only starts the worker, and the worker's
                        // Dispatcher.Invoke calls wait until this handler returns. The worker's
                        // own panel choices are therefore applied after these assignments.
                        VisibleGroupBox = GroupBox.SelectaProject;
                        VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
                        LoadUserDetails(false);
                    }

                }
                else
                {
                    // With no saved details the same load runs. Setting the panels after the call
                    // still happens before the worker's own panel updates, since those wait for
                    // this handler to finish on the UI thread.
                    LoadUserDetails(false);
                    VisibleGroupBox = GroupBox.SelectaProject;
                    VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
                }

                // Remote Data Server Connection
                if (m_strAuthenticationResult == "success")
                {
                    // The icons are looked up by key in this window's own resource dictionary, so
                    // both keys must exist there for the icon to show.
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
                Log.WriteLog("IssueAndViewpointDetailsWindow", "Window_ContentRendered", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        /// <summary>
        /// Load user details from XML File
        /// </summary>
        public void LoadUserDetails(bool status)
        {
            try
            {
                if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
                {
                    MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                    return;
                }
                // When the busy check passes, the previous worker has finished, and its handler
                // closed the previous bar before this field is replaced.
                m_formProgressBar = new ProgressBar();
                m_formProgressBar.LabelMsg.Content = "Loading... Please wait..";
                m_formProgressBar.BgWorker.DoWork += new DoWorkEventHandler(worker_LoadUserDetails);
                m_formProgressBar.Show();
                m_formProgressBar.Owner = this;
                // The flag is passed to the worker. When true, the saved title and description are
                // also restored into the text boxes.
                m_formProgressBar.BgWorker.RunWorkerAsync(status);

            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "LoadUserDetails", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        private void worker_LoadUserDetails(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool status = (bool)e.Argument;
                // A saved project the user did not decline shows the label panel and skips the
                // project fetch. Otherwise the list panel is shown and projects are fetched here
                // on the worker thread. GetProjectsList is not used, because it would see this
                // worker busy and refuse.
                if (SelectedProjectfromXML != null && !_bLoadUnsavedData)
                {
                    this.Dispatcher.Invoke(() => {
                        VisibleGroupBox = GroupBox.SelectedProject;
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() => {
                        VisibleGroupBox = GroupBox.SelectaProject;
                    });
                    GetProjects();
                }

                // GetIssueDetails runs on this worker thread and posts its list updates through
                // the Dispatcher. It always runs after the project step, so the type, status and
                // severity lists are filled whichever project panel is shown.
                GetIssueDetails();
                // A saved responsibility is shown as a label only together with a saved project.
                // Without a saved project the contact list stays empty until the user picks a
                // project, whose SelectionChanged fetches the contacts.
                if (SelectedIssueRespfromXML != null && !_bLoadUnsavedData)
                {
                    if (SelectedProjectfromXML != null && !_bLoadUnsavedData)
                    {
                        this.Dispatcher.Invoke(() => {
                            VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectedResponsibility;
                        });

                    }
                    else
                    {
                        this.Dispatcher.Invoke(() => {
                            VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
                        });
                    }
                }
                else
                {
                    if (SelectedProjectfromXML != null && !_bLoadUnsavedData)
                    {
                        this.Dispatcher.Invoke(() => {
                            VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
                        });
                        // When the project came from saved data, this fetches the responsibility
                        // list synchronously on the worker. GetResponsibilityList is avoided here
                        // because its busy check would see this worker still running and refuse.
                        GetResponsibility(SelectedProjectfromXML.ID.ToString());
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() => {
                            VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
                        });
                    }
                }
                // Only the Yes answer to the restore prompt passes true. Non-empty saved title and
                // description then replace the text box contents, while empty saved values leave
                // the boxes untouched.
                if(status)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // _objUserDetailsForIssueWithStatus is not null here, because status is
                        // true only on the restore path, which is reached only when saved details
                        // exist.
                        if (!string.IsNullOrEmpty(_objUserDetailsForIssueWithStatus.Title))
                        {
                            txtBoxTitle.Text = _objUserDetailsForIssueWithStatus.Title;
                        }
                        if (!string.IsNullOrEmpty(_objUserDetailsForIssueWithStatus.Description))
                        {
                            txtBoxDescription.Text = _objUserDetailsForIssueWithStatus.Description;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "worker_LoadUserDetails", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);

            }
            finally
            {
                // The bar is closed in finally, so it goes away even when a step above throws.
                this.Dispatcher.Invoke(() => {
                    m_formProgressBar.Close();
                });
                // This clears the skip-preselect flag only after every loader in this worker has
                // read it. Clearing it earlier would let later loaders preselect saved values the
                // user declined.
                _bLoadUnsavedData = false;
            }
        }

        /// <summary>
        /// Public entry that reloads only the project list on its own progress window.
        /// </summary>
        public void GetProjectsList()
        {
            try
            {
                if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
                {
                    MessageBox.Show("Another operation already in Progress.", "Please Wait...");
                    // The refused reload must not hold back the next project selection.
                    _bProjectChange = false;
                    return;
                }
                m_formProgressBar = new ProgressBar();
                m_formProgressBar.LabelMsg.Content = "Loading Projects";
                m_formProgressBar.BgWorker.DoWork += new DoWorkEventHandler(worker_FetchProjects);
                m_formProgressBar.Show();
                m_formProgressBar.Owner = this;
                m_formProgressBar.BgWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "GetProjectsList", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        private void btnResponsibility_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VisibleGroupBoxResponsibility = GroupBoxResponsibility.SelectResponsibility;
                // The saved project takes precedence over the list selection when reloading
                // responsibilities. With neither set, nothing is fetched and the list stays as it
                // was.
                if(SelectedProjectfromXML!=null)
                {
                    GetResponsibilityList(SelectedProjectfromXML.ID.ToString());
                }
                else
                {
                    if(listViewProjects.SelectedItem!=null)
                    {
                        Project objProject = listViewProjects.SelectedItem as Project;
                        GetResponsibilityList(objProject.ID.ToString());
                    }
                    
                }
                
                
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "btnResponsibility_Click", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        private void txtBoxResponsibility_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Refresh reruns ResponsbilityFilter over every contact with the new search text.
                CollectionViewSource.GetDefaultView(listViewResponsibility.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "txtBoxResponsibility_TextChanged", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.ERROR);
            }
        }

        private void listViewResponsibility_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// To filter responsibility list on text entered in search box
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool ResponsbilityFilter(object item)
        {
            try
            {
                // An empty search keeps every contact; otherwise a contact stays when the search
                // text appears in its contact name, ignoring case. Searching MAN keeps "Site
                // Manager", since IndexOf returns 5. On an error the contact is kept visible.
                if (String.IsNullOrEmpty(txtBoxResponsibility.Text))
                    return true;
                else
                    return ((item as IssueResponsibility).IssueRespContactName.IndexOf(txtBoxResponsibility.Text, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueAndViewpointDetailsWindow", "ResponsbilityFilter", ex.Message, LogType.ERROR);
                return true;
            }
        }
    }
}
