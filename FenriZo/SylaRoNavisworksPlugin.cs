/*
 * Handles the plugin's ribbon commands in Navisworks. The constructor prepares a per-user copy of
 * the plugin and its config file, then loads the stored credentials for the selected server into
 * the static ConfigurationHandler fields. ExecuteCommand dispatches each button id to its action.
 * The RFI and issue commands first check that username, password and server URL are set, then call
 * AuthenticateUser, and open their window only when it returns "success"; those windows call back
 * into saveViewPointCallBack or saveViewPointCallBackIssue, which hand the data to
 * CreateIssueAndViewpoint. The View command reads a hash from the selected saved viewpoint's name,
 * asks the server for a page URL and starts a browser chosen from the registry, while upload and
 * download windows are kept and reused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Navisworks.Api.Plugins;
using System.Drawing;
using Autodesk.Navisworks.Api.Clash;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.DocumentParts;
using System.Windows;
using Clash = Autodesk.Navisworks.Api.Clash;
using Application = Autodesk.Navisworks.Api.Application;
using Microsoft.Win32;
using System.Diagnostics;

namespace FenriZo
{
    /// <summary>
    /// The Autodesk Navisworks API calls methods defined in the classes derived from CommandHandlerPlugin. 
    /// This class provides all the methods used to execute the plugin commands defined in the 
    /// Autodesk Navisworks user interface (UI).
    /// </summary>
    [Plugin("FenriZo", "SylaRo",DisplayName = "SylaRo ECM Navisworks")]
    [RibbonLayout("FenriZo.xaml")]
    [RibbonTab("ribTab_ID", DisplayName = "SylaRo Tools")]
    [Command("btSettings_ID", Icon = "Settings_32.png", LargeIcon = "Settings_32.png", ToolTip = "Settings", DisplayName = "Settings")]
    [Command("btCreateRFI_ID", Icon = "RFI.png", LargeIcon = "RFI.png", ToolTip = "Create RFI", DisplayName = "RFI", CallCanExecute = CallCanExecute.Always)]
    [Command("btConnect_ID", Icon = "Issue.png", LargeIcon = "Issue.png", ToolTip = "Create Issue", DisplayName = "Issue" , CallCanExecute = CallCanExecute.Always)]
    [Command("btViewPMItem_ID", Icon = "Browser_2.png", LargeIcon = "Browser_2.png", ToolTip = "View in Browser", DisplayName = "View", CallCanExecute = CallCanExecute.Always)]
    [Command("btLogs_ID", Icon = "List.png", LargeIcon = "List.png", ToolTip = "View Logs", DisplayName = "Logs", CallCanExecute = CallCanExecute.Always)]
    [Command("btRFILogs_ID", Icon = "List.png", LargeIcon = "List.png", ToolTip = "View Logs", DisplayName = "Logs", CallCanExecute = CallCanExecute.Always)]
    [Command("lblVersion_ID", Icon = "info_14844.png", LargeIcon = "info_14844.png", ToolTip = "Version", DisplayName = "Version")]
    [Command("btUpload_ID", Icon = "Upload.png", LargeIcon = "Upload.png", ToolTip = "Upload a model file", DisplayName = "Upload")]
    [Command("btDownload_ID", Icon = "Download.png", LargeIcon = "Download.png", ToolTip = "Download a model file", DisplayName = "Download")]
    [Command("btSylaRoLogs_ID", Icon = "Log.png", LargeIcon = "Log.png", ToolTip = "Open log files directory", DisplayName = "Logs")]
    public class SylaRoNavisworksPlugin : CommandHandlerPlugin
    {
        // Busy indicator, shown only around the server call in AuthenticateUser.
        private UtilityClass.Animation _animation = new UtilityClass.Animation();

        /// <summary>
        /// DMRepoDAL
        /// </summary>
        UtilityClass.DMRepoDAL dal = new UtilityClass.DMRepoDAL();

        /// <summary>
        /// IssueAndViewpointDetailsWindow - issue number of times it can be opened in an instance of program
        /// </summary>
        IssueAndViewpointDetailsWindow m_objIssueAndViewpointDetailsWindow;

        /// <summary>
        /// RFIsAndViewpointDetailsWindow - RFI number of times it can be opened in an instance of program
        /// </summary>
        RFIsAndViewpointDetailsWindow m_objRFIsAndViewpointDetailsWindow = null;

        /// <summary>
        /// SylaRoDockPanel - Issues window
        /// </summary>
        SylaRoDockPanel _objSylaRoDockPanel = new SylaRoDockPanel();
        
        /// <summary>
        /// A variable to hold an  the FileUpload, for being able to determine whether we need to create a new FileUpload window, anymore,
        /// to get away from the restriction set by the Navisworks API
        /// on the number of plugin windows.
        /// </summary>
        FileUpload m_objFileUploadWindow = null;

        /// <summary>
        /// A variable to hold an instance of the FileDownload, for being able to determine whether we need to create a new FileDownload window, anymore,
        /// to get away from the restriction set by the Navisworks API
        /// on the number of plugin windows.
        /// </summary>
        ModelDownload m_objFileDownloadWindow = null;

        /// <summary>
        /// A variable to hold an instance of the settings window, for being able to determine whether we need to create a new Setting window, anymore,
        /// to get away from the restriction set by the Navisworks API in the number of plugin windows that can exist at a time.
        /// </summary>
        ServerConfiguration m_objSettingsWindow = null;

        // Browser picked from the user's http association in DisplayPMItemInBrowser. none means
        // the ProgId matched no known entry, and the default branch then starts iexplore.exe.
        private enum SelectedBrowser
        {
            IE = 0,
            ChromeHTML = 1,
            FirefoxURL = 2,
            MicrosoftEdge = 3,
            none = 4
        }

        /// <summary>
        /// SylaRoNavisworksPlugin
        /// </summary>
        public SylaRoNavisworksPlugin()
        {
            // The base folder is the parent of the roaming application data folder. With roaming
            // data at C:\Users\<user>\AppData\Roaming, the config path becomes
            // C:\Users\<user>\AppData\Local\...\FenriZo.dll.config, the same base openLogsFolder
            // uses.
            string PluginConfigFilePath = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)), @"Local\SylaRo\"
                + @"ConfigFiles\SylaRo Plugin Navisworks\" + "FenriZo" + ".dll.config");

            //read install directory from registry
            string _installDirectory = UtilityClass.ConfigurationHandler.ReadFromRegistry(UtilityClass.ConfigurationHandler.ADDIN_REGISTRY_ENTRY, "Description");

            // Copying happens only when the per-user config is missing, so an existing config and
            // its settings are never overwritten. The source is the install directory read from
            // the registry just above, and nothing in the constructor catches a failed read or
            // copy.
            if (!File.Exists(PluginConfigFilePath))
            {
                if (!Directory.Exists(Path.GetDirectoryName(PluginConfigFilePath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(PluginConfigFilePath));

                // The dll is copied before its config, over a copy left without its config.
                File.Copy(_installDirectory + @"\FenriZo.dll", Path.GetDirectoryName(PluginConfigFilePath) + @"\FenriZo.dll", true);
                // Copied without overwrite, which cannot clash because this branch runs only when
                // the target file is absent.
                File.Copy(_installDirectory + @"\FenriZo.dll.config", PluginConfigFilePath);
            }

            // The selected server is stored as the text "1", "2" or "3", and each value picks its
            // own entry in the Windows credential vault. Any other value, or a missing vault
            // entry, leaves the static username and password empty, so
            // CheckCredentialsConfiguration will later ask for them.
            string SelectedWebServer = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG);

            if (SelectedWebServer == "1")
            {
                CredentialManagement.Credential objCred = UtilityClass.ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1);
                if (objCred == null)
                {
                    UtilityClass.ConfigurationHandler.userName = string.Empty;
                    UtilityClass.ConfigurationHandler.password = string.Empty;
                }
                else
                {
                    UtilityClass.ConfigurationHandler.userName = objCred.Username;
                    UtilityClass.ConfigurationHandler.password = objCred.Password;
                }
            }
            else if (SelectedWebServer == "2")
            {
                CredentialManagement.Credential objCred = UtilityClass.ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2);
                if (objCred == null)
                {
                    UtilityClass.ConfigurationHandler.userName = string.Empty;
                    UtilityClass.ConfigurationHandler.password = string.Empty;
                }
                else
                {
                    UtilityClass.ConfigurationHandler.userName = objCred.Username;
                    UtilityClass.ConfigurationHandler.password = objCred.Password;
                }
            }
            else if (SelectedWebServer == "3")
            {
                //3rd Server
                CredentialManagement.Credential objCred = UtilityClass.ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3);
                if (objCred == null)
                {
                    UtilityClass.ConfigurationHandler.userName = string.Empty;
                    UtilityClass.ConfigurationHandler.password = string.Empty;
                }
                else
                {
                    UtilityClass.ConfigurationHandler.userName = objCred.Username;
                    UtilityClass.ConfigurationHandler.password = objCred.Password;
                }
            }
            else
            {
                UtilityClass.ConfigurationHandler.userName = string.Empty;
                UtilityClass.ConfigurationHandler.password = string.Empty;
            }
        }

        /// <summary>
        /// ExecuteCommand
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override int ExecuteCommand(string name, params string[] parameters)
        {
            // Every command runs inside this try, so an exception is logged and the method still
            // returns 0. The parameters argument is not read.
            try
            {
                string AuthenticationFlag = "";

                // name is the command id from the Command attributes above. An id with no case of
                // its own shows the same version message as lblVersion_ID.
                switch (name)
                {
                    case "btSettings_ID":
                        {
                            //Setting window

                            string strInstallDirectory = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_1_TAG);

                            // A new modal settings dialog is created on every click, and the call
                            // blocks until it is closed.
                            ServerConfiguration objServerConfiguration = new ServerConfiguration();
                            objServerConfiguration.ShowDialog();
                        }
                        break;
                    case "btCreateRFI_ID":
                        {
                            // RFI creation needs configured username, password and server URL,
                            // then a successful server login. Either check that fails has already
                            // shown its own message, so nothing else happens here.
                            bool bCheck = CheckCredentialsConfiguration();
                            if (bCheck == true)
                            {
                                AuthenticationFlag = AuthenticateUser();
                                if (AuthenticationFlag == "success")
                                {
                                    // A new RFI window is created on each click; the field keeps
                                    // only the newest one, and each window's save callback passes
                                    // on that window.
                                    RFIsAndViewpointDetailsWindow rfiWindow = new RFIsAndViewpointDetailsWindow(UtilityClass.PMItem.SylaRoPmItemType.PMRFI, AuthenticationFlag);
                                    m_objRFIsAndViewpointDetailsWindow = rfiWindow;
                                    m_objRFIsAndViewpointDetailsWindow.saveViewPointCallBack = (project, description, title, status, dueDate, resp, answer, type) => saveViewPointCallBack(project, description, title, status, dueDate, resp, answer, type, rfiWindow);
                                    m_objRFIsAndViewpointDetailsWindow.Show();
                                }
                            }
                        }
                        break;
                    case "btConnect_ID":
                        {
                            bool bCheck = CheckCredentialsConfiguration();
                            if (bCheck == true)
                            {
                                AuthenticationFlag = AuthenticateUser();
                                if (AuthenticationFlag == "success")
                                {
                                    // Same flow as the RFI case: a new issue window per click,
                                    // kept in the field only as the newest, with its own window
                                    // bound into its save callback.
                                    IssueAndViewpointDetailsWindow issueWindow = new IssueAndViewpointDetailsWindow(UtilityClass.PMItem.SylaRoPmItemType.DMISSUE, AuthenticationFlag);
                                    m_objIssueAndViewpointDetailsWindow = issueWindow;
                                    m_objIssueAndViewpointDetailsWindow.saveViewPointCallBackIssue = (project, description, title, type, issueType, severity, status, resp) => saveViewPointCallBackIssue(project, description, title, type, issueType, severity, status, resp, issueWindow);
                                    m_objIssueAndViewpointDetailsWindow.Show();
                                }
                            }
                        }
                        break;
                    case "lblVersion_ID":
                        {
                            // Shown through the error box, with the error icon, using the version
                            // text held by ConfigurationHandler.
                            UtilityClass.ErrorBox.ShowError("SylaRo Plugin Version", "SylaRo Plugin for Navisworks Version - " + UtilityClass.ConfigurationHandler.versionDetails, SystemIcons.Error);
                        }
                        break;
                    case "btViewPMItem_ID":
                        {
                            // Only the configuration is checked here, with no AuthenticateUser
                            // call. The server request made later in ShowPMItemInBrowser sends the
                            // stored credentials directly.
                            bool bCheck = CheckCredentialsConfiguration();
                            if (bCheck == true)
                            {
                                GetCurrentSelectedViewpoint();
                            }
                        }
                        break;
                    case "btLogs_ID":
                        {
                            // FindPlugin takes the plugin id and developer id joined by a dot. A
                            // missing or disabled record makes the button do nothing.
                            var p = Application.Plugins.FindPlugin("SylaRoDockPanel.SylaRo") as DockPanePluginRecord;
                            if (p != null && p is DockPanePluginRecord && p.IsEnabled)
                            {
                                // Load the recorded plugin if it has not already been loaded.
                                if (p.LoadedPlugin == null)
                                {
                                    p.LoadPlugin();
                                }

                                // The cast gives null if the loaded plugin is another type, and
                                // then nothing is toggled. Otherwise each click flips the pane
                                // between shown and hidden.
                                DockPanePlugin debugView = p.LoadedPlugin as SylaRoDockPanel;
                                if (debugView != null)
                                {
                                    // Toggle the loaded debug view.
                                    debugView.Visible = !debugView.Visible;
                                }
                            }
                        }
                        break;
                    case "btRFILogs_ID":
                        {
                            // Same lookup, load and toggle steps as btLogs_ID, applied to the RFI
                            // log pane.
                            var p = Application.Plugins.FindPlugin("CMiCRFIDockPanel.SylaRo") as DockPanePluginRecord;
                            if (p != null && p is DockPanePluginRecord && p.IsEnabled)
                            {
                                // Load the recorded plugin if it has not already been loaded.
                                if (p.LoadedPlugin == null)
                                {
                                    p.LoadPlugin();
                                }

                                DockPanePlugin debugView = p.LoadedPlugin as CMiCRFIDockPanel;
                                if (debugView != null)
                                {
                                    // Toggle the loaded debug view.
                                    debugView.Visible = !debugView.Visible;
                                }
                            }
                        }
                        break;
                    case "btUpload_ID":
                        {
                            // Upload and download skip CheckCredentialsConfiguration and go
                            // straight to AuthenticateUser, so missing settings are reported only
                            // through what AuthenticateUser returns and shows.
                            AuthenticationFlag = AuthenticateUser();
                            if (AuthenticationFlag == "success")
                            {
                                // One upload window is kept for the plugin's lifetime. It is built
                                // on the first successful login and shown again on later clicks,
                                // and after each Show the last-used project is reselected and the
                                // selected server is reviewed.
                                if (m_objFileUploadWindow == null)
                                    m_objFileUploadWindow = new FileUpload(AuthenticationFlag);

                                m_objFileUploadWindow.Show();
                                m_objFileUploadWindow.makeLastUsedProjectSelectionInProjList();
                                m_objFileUploadWindow.reviewSelectedServer();
                            }
                        }
                        break;
                    case "btDownload_ID":
                        {
                            AuthenticationFlag = AuthenticateUser();
                            if (AuthenticationFlag == "success")
                            {
                                // Download keeps a single window the same way, but after showing
                                // it only the selected server is reviewed.
                                if (m_objFileDownloadWindow == null)
                                    m_objFileDownloadWindow = new ModelDownload(AuthenticationFlag);

                                m_objFileDownloadWindow.Show();
                                m_objFileDownloadWindow.reviewSelectedServer();
                            }
                        }
                        break;
                    case "btSylaRoLogs_ID":
                        {
                            // Opens the log folder without any credential or server check.
                            openLogsFolder();
                        }
                        break;
                    default:
                        UtilityClass.ErrorBox.ShowError("SylaRo Plugin Version", "SylaRo Plugin for Navisworks Version - " + UtilityClass.ConfigurationHandler.versionDetails, SystemIcons.Error);
                        break;
                }
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "ExecuteCommand", exp.Message, UtilityClass.LogType.Error);
            }

            // The result is 0 for every command, including failed, cancelled and unknown ones.
            return 0;
        }

        /// <summary>
        /// saveViewPointCallBack - create RFI call back to save details 
        /// </summary>
        /// <param name="selectedProject"></param>
        /// <param name="description"></param>
        /// <param name="Title"></param>
        /// <param name="RFIStatus"></param>
        /// <param name="DueDate"></param>
        /// <param name="RFIResp"></param>
        /// <param name="SylaRoPmItemType"></param>
        /// <param name="Answer"></param>
        /// <returns></returns>
        private bool saveViewPointCallBack(UtilityClass.Project selectedProject, string description, string Title, UtilityClass.IssueStatus RFIStatus, DateTime DueDate, UtilityClass.IssueResponsibility RFIResp, string Answer, UtilityClass.PMItem.SylaRoPmItemType SylaRoPmItemType, RFIsAndViewpointDetailsWindow rfiWindow)
        {
            try
            {
                // A missing project, title, status or responsibility returns false before anything
                // is created. Description, due date and answer are not checked.
                if (selectedProject == null || String.IsNullOrEmpty(Title) || RFIStatus == null || RFIResp == null)
                {
                    return false;
                }

                // Only the PMRFI type does any work; any other type still returns true without
                // creating anything.
                if (SylaRoPmItemType == UtilityClass.PMItem.SylaRoPmItemType.PMRFI)
                {
                    // Uses the RFI window that is saving, not the most recent one.
                    CreateIssueAndViewpoint _objCreateIssueAndViewpoint = new CreateIssueAndViewpoint(selectedProject, description, Title, RFIStatus, DueDate, Answer, RFIResp, UtilityClass.ConfigurationHandler.RFI_FOLDER_NAME, rfiWindow, SylaRoPmItemType);
                    // An exception from building or running CreateIssueAndViewpoint is caught
                    // below, logged, and reported to the window as false.
                    _objCreateIssueAndViewpoint.createandCheckFolder();
                }
                
                return true;
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "ExecuteCommand", exp.Message, UtilityClass.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// saveViewPointCallBackIssue - create issue call back to save details 
        /// </summary>
        /// <param name="selectedProject"></param>
        /// <param name="description"></param>
        /// <param name="Title"></param>
        /// <param name="SylaRoPmItemType"></param>
        /// <param name="selectedType"></param>
        /// <param name="selectedSeverity"></param>
        /// <param name="selectedIssueStatus"></param>
        /// <param name="selectedIssueResp"></param>
        /// <returns></returns>
        private bool saveViewPointCallBackIssue(UtilityClass.Project selectedProject, string description, string Title, UtilityClass.PMItem.SylaRoPmItemType SylaRoPmItemType, UtilityClass.IssueType selectedType, UtilityClass.IssueSeverity selectedSeverity, UtilityClass.IssueStatus selectedIssueStatus, UtilityClass.IssueResponsibility selectedIssueResp, IssueAndViewpointDetailsWindow issueWindow)
        {
            try
            {
                // Project, title, type, severity and status must be present. Responsibility is not
                // checked here and is passed on as given, even when null.
                if (selectedProject == null || String.IsNullOrEmpty(Title) || selectedType == null || selectedSeverity == null || selectedIssueStatus == null)
                {
                    return false;
                }

                // Any item type other than DMISSUE returns true without creating anything.
                if (SylaRoPmItemType == UtilityClass.PMItem.SylaRoPmItemType.DMISSUE)
                {
                    // Unlike the RFI path, this constructor takes the issue folder name before the
                    // window and the issue-specific choices after the item type. An exception from
                    // it or from createandCheckFolder makes the callback return false.
                    CreateIssueAndViewpoint _objCreateIssueAndViewpoint = new CreateIssueAndViewpoint(selectedProject, description, Title, UtilityClass.ConfigurationHandler.ISSUE_FOLDER_NAME, issueWindow, SylaRoPmItemType, selectedType, selectedSeverity, selectedIssueStatus, selectedIssueResp);
                    _objCreateIssueAndViewpoint.createandCheckFolder();
                }

                return true;
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "ExecuteCommand", exp.Message, UtilityClass.LogType.Error);
                return false;
            }
        }

        // Asks the server, through the shared dal object, whether the static username and password
        // are accepted, and returns its status text. Only "success" lets callers go on. Any other
        // text is shown in the error box together with the returned url before being returned.
        public string AuthenticateUser()
        {
            string isSuccess = "";
            try
            {
                // The animation is stopped on the normal path, and by the catch if the server call
                // throws.
                _animation.StartAnimation(new System.Drawing.Point());

                string nextpage = "";
                string url = "";

                // The status arrives through the out argument, not a return value, and isSuccess
                // keeps whatever the call wrote to it.
                dal.GetWebServiceFlags(UtilityClass.ConfigurationHandler.userName, UtilityClass.ConfigurationHandler.password,out isSuccess, out nextpage, out url);
                _animation.StopAnimation();

                if (isSuccess != "success")
                {
                    UtilityClass.ErrorBox.Show("SylaRo", isSuccess, url,SystemIcons.Error);
                    return isSuccess;
                }
                else
                {
                    return isSuccess;
                }
            }
            catch (Exception exp)
            {
                // On an exception the log is the only record, with no box shown. The caller gets
                // isSuccess as it stands, which is empty unless the call had already set it.
                _animation.StopAnimation();
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "btConnect_ID", exp.Message, UtilityClass.LogType.Error);
                return isSuccess;
            }
        }

        // Returns true only when the username, the password and the server URL from the config
        // file are all non-blank. Otherwise it names each missing item in one message box and
        // returns false. Username and password come from the static fields the constructor fills,
        // while the URL is read from the config file on every call.
        public bool CheckCredentialsConfiguration()
        {
            List<string> lstConfigSys = new List<string>();
            string msg = "Please go to Settings and enter ";
            string msgPart2 = string.Empty;
            try
            {
                if (string.IsNullOrWhiteSpace(UtilityClass.ConfigurationHandler.userName))
                {
                    lstConfigSys.Add("Username");
                }

                if (string.IsNullOrWhiteSpace(UtilityClass.ConfigurationHandler.password))
                {
                    lstConfigSys.Add("Password");
                }

                if (string.IsNullOrWhiteSpace(UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL)))
                {
                    lstConfigSys.Add("Server URL");
                }

                // Items are joined with ", " and the last one with " && ". Username and Password
                // give "Username && Password", all three give "Username, Password && Server URL",
                // and a single item stands alone.
                if (lstConfigSys.Any())
                {
                    
                    if (lstConfigSys.Count == 1)
                    {
                        msgPart2 += string.Format("{0}", lstConfigSys[0]);
                    }
                    else
                    {
                        for (int i = 0; i < lstConfigSys.Count; i++)
                        {
                            if (i == 0)
                            {
                                msgPart2 += string.Format("{0}", lstConfigSys[i]);
                            }
                            else if (i == lstConfigSys.Count - 1)
                            {
                                msgPart2 += string.Format("{0}{1}", " && ", lstConfigSys[i]);
                            }
                            else
                            {
                                msgPart2 += string.Format("{0}{1}", ", ", lstConfigSys[i]);
                            }
                        }
                    }

                    MessageBox.Show(msg + msgPart2, "SylaRo");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                // A failure while checking counts as not configured.
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "CheckCredentialsConfiguration", exp.Message, UtilityClass.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// See the current selected Issue viewpoint
        /// </summary>
        public void GetCurrentSelectedViewpoint()
        {
            try
            {
                Document doc = Autodesk.Navisworks.Api.Application.ActiveDocument;
                DocumentSavedViewpoints savedViewpoints = doc.SavedViewpoints;

                SavedItem currentSelectedViewpoint = savedViewpoints.CurrentSavedViewpoint;

                // CurrentSavedViewpoint is the document's current saved item. No item and a folder
                // (group) both get the same prompt, and only a single viewpoint goes on to
                // ShowPMItemInBrowser.
                if (currentSelectedViewpoint != null)
                {
                    if (currentSelectedViewpoint.IsGroup)
                    {
                        MessageBox.Show("Please select View-Point from SylaRo Issues/SylaRo RFIs folder.", "View SylaRo Issue/RFI in a browser");
                        return;
                    }
                    else
                    {
                        ShowPMItemInBrowser(currentSelectedViewpoint);
                    }
                }
                else
                {
                    MessageBox.Show("Please select View-Point from SylaRo Issues/SylaRo RFIs folder.", "View SylaRo Issue/RFI in a browser");
                    return;
                }
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "GetCurrentSelectedViewpoint", exp.Message, UtilityClass.LogType.Error);
                return;
            }
        }

        /// <summary>
        /// Open Selected PMItem in Browser
        /// </summary>
        /// <param name="currentSelectedViewpoint"></param>
        public void ShowPMItemInBrowser(SavedItem currentSelectedViewpoint)
        {
            try
            {
                // The server item is identified from two parts: the hash embedded in the
                // viewpoint's display name and the name of the folder that holds it. Both feed the
                // GetPMItemJSPURL request, and only a "success" result opens the returned URL.
                string errType = "";
                string result = "";
                string errMsg = "";
                string strurl = "";
                string objectType = "PMItem Web:";
                string syspkLongHash = string.Empty;

                // Only the direct parent folder's name is compared, so a viewpoint inside a
                // subfolder of the issues or RFIs folder is rejected below.
                GroupItem parentGroup = currentSelectedViewpoint.Parent;
                string strParentGroupName = (parentGroup as SavedItem).DisplayName;

                // The hash is the text after the last first-separator and before the last
                // second-separator. With them at index 5 and 12, strln is 7 and Substring takes 6
                // characters, from index 6 through 11. If either separator is missing, or they are
                // out of order, the hash stays empty.
                int pos1 = currentSelectedViewpoint.DisplayName.LastIndexOf(UtilityClass.PMItem.RFISYSPKLONGHASH_FIRSTSEPARATOR);
                if (pos1 != -1)
                {
                    int pos2 = currentSelectedViewpoint.DisplayName.LastIndexOf(UtilityClass.PMItem.RFISYSPKLONGHASH_SECONDSEPARATOR);
                    if (pos2 != -1)
                    {
                        if (pos2 > pos1)
                        {
                            int strln = pos2 - pos1;
                            syspkLongHash = currentSelectedViewpoint.DisplayName.Substring(pos1 + 1, strln - 1);
                        }
                    }
                }

                // The folder name chooses the navigation prefix sent as objectType, and both
                // accepted cases replace the initial "PMItem Web:" value. Any other folder ends
                // the method with a message.
                if (strParentGroupName == UtilityClass.PMItem.SylaRo_ISSUES_FOLDERNAME)
                {
                    objectType = UtilityClass.PMItem.ISSUE_NAVIGATE_PART1;
                }
                else if (strParentGroupName == UtilityClass.PMItem.SylaRo_RFIS_FOLDERNAME)
                {
                    objectType = UtilityClass.PMItem.RFI_NAVIGATE_PART1;
                }
                else
                {
                    MessageBox.Show(UtilityClass.PMItem.NOCORRESPONDING_SYLARO_ITEM_MSGTEXT + "\n\n" + UtilityClass.PMItem.SELECTCORRECTVIEWPOINT_MSGTEXT, UtilityClass.ConfigurationHandler.VIEW_SYLARO_ISSUE_RFI_INBROWSER_MSGTITLE);
                    return;
                }

                // With no hash the server is not called, so result stays empty and the
                // error box is shown with that empty text.
                if (!string.IsNullOrEmpty(objectType) && !string.IsNullOrEmpty(syspkLongHash))
                {
                     strurl = dal.GetPMItemJSPURL(UtilityClass.ConfigurationHandler.userName, UtilityClass.ConfigurationHandler.password, objectType, syspkLongHash, out result, out errType, out errMsg);
                }

                // result, errMsg and strurl come back from the server. On failure, result and
                // errMsg are shown and no browser opens.
                if (result != "success")
                {
                    UtilityClass.ErrorBox.Show(UtilityClass.ConfigurationHandler.SylaRo_ECM, result, errMsg, SystemIcons.Error);
                    return;
                }
                else
                {
                    DisplayPMItemInBrowser(strurl);
                }
                
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "ShowPMItemInBrowser", exp.Message, UtilityClass.LogType.Error);
            }
        }

        /// <summary>
        /// Display Selected PM item in SylaRo weberver
        /// </summary>
        /// <param name="objUrl"></param>
        public static void DisplayPMItemInBrowser(string objUrl)
        {
            try
            {
                // An empty URL does nothing. The browser is taken from the user's http UserChoice
                // ProgId when that key gives one, otherwise from the command registered for HTTP
                // under the classes root, and otherwise iexplore.exe is started.
                if (!string.IsNullOrEmpty(objUrl))
                {
                    string webServerPath = string.Empty;
                    SelectedBrowser sBrowser = SelectedBrowser.none;
                    RegistryKey regUrlAsso = null;
                    RegistryKey regClassRoot = null;
                    try
                    {
                        regUrlAsso = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice");

                        if (regUrlAsso != null)
                        {
                            // If the UserChoice key exists but has no ProgId value, ToString
                            // throws; the finally closes the key and the outer catch logs the
                            // error.
                            webServerPath = regUrlAsso.GetValue("ProgId").ToString();
                        }

                        if (!string.IsNullOrEmpty(webServerPath))
                        {
                            // Matches are tested by case-sensitive substring in this order. A
                            // ProgId containing "FirefoxURL" or "ChromeHTML" is settled before the
                            // broader "IE" test, and the last literal is compared only when none
                            // of those appear.
                            if (webServerPath.Contains("FirefoxURL"))
                            {
                                sBrowser = SelectedBrowser.FirefoxURL;
                            }
                            else if (webServerPath.Contains("ChromeHTML"))
                            {
                                sBrowser = SelectedBrowser.ChromeHTML;
                            }
                            else if (webServerPath.Contains("IE"))
                            {
                                sBrowser = SelectedBrowser.IE;
                            }
                            else if (webServerPath.Contains("AppXq0fevzme2pys62n3e0fbqa7peapykr8v"))
                            {
                                sBrowser = SelectedBrowser.MicrosoftEdge;
                            }

                            // A ProgId that matched nothing keeps none and falls to the default
                            // branch.
                            switch (sBrowser)
                            {
                                case SelectedBrowser.IE:
                                    System.Diagnostics.Process.Start("iexplore.exe", objUrl);
                                    break;
                                case SelectedBrowser.ChromeHTML:
                                    System.Diagnostics.Process.Start("chrome.exe", objUrl);
                                    break;
                                case SelectedBrowser.FirefoxURL:
                                    System.Diagnostics.Process.Start("firefox.exe", objUrl);
                                    break;
                                case SelectedBrowser.MicrosoftEdge:
                                    // This target is a shell application path, not an exe file,
                                    // passed to Process.Start with the URL as its argument.
                                    System.Diagnostics.Process.Start(@"shell:Appsfolder\Microsoft.MicrosoftEdge_8wekyb3d8bbwe!MicrosoftEdge", objUrl);
                                    break;
                                default:
                                    System.Diagnostics.Process.Start("iexplore.exe", objUrl);          //open with default IE
                                    break;
                            }
                        }
                        else
                        {
                            regClassRoot = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command");

                            // Trim parameters off the end.
                            if (regClassRoot != null)
                            {
                                // The command value is lowercased and stripped of quotes at both
                                // ends. A value of "C:\Apps\b.exe" -url "%1" becomes
                                // c:\apps\b.exe" -url "%1, which does not end in exe, so it is cut
                                // just after the last ".exe" to c:\apps\b.exe.
                                webServerPath = regClassRoot.GetValue(null).ToString().ToLower().Trim(new char[] { '"' });

                                if (!webServerPath.EndsWith("exe"))
                                {
                                    // With no ".exe" in the text, LastIndexOf gives -1, and only
                                    // the first 3 characters remain.
                                    webServerPath = webServerPath.Substring(0, webServerPath.LastIndexOf(".exe", StringComparison.InvariantCultureIgnoreCase) + 4);
                                }

                                System.Diagnostics.Process.Start(webServerPath, objUrl);
                            }
                            else
                            {
                                System.Diagnostics.Process.Start("iexplore.exe", objUrl);      // Just let windows have a go at it.
                            }
                        }
                    }

                    finally
                    {
                        // Both keys are closed whether or not starting the browser succeeded.
                        if (regUrlAsso != null)
                        {
                            regUrlAsso.Close();
                        }

                        if (regClassRoot != null)
                        {
                            regClassRoot.Close();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "DisplayPMItemInBrowser", exp.Message, UtilityClass.LogType.Error);
            }
        }

        /// <summary>
        /// IsWindowOpen - check if specific window is opened 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            // With no name, it reports whether any WPF window of type T is open in the current WPF
            // Application. With a name, that window's Name must also match exactly, by ordinal and
            // case-sensitive comparison.
            return string.IsNullOrEmpty(name) ? System.Windows.Application.Current.Windows.OfType<T>().Any() : System.Windows.Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }
        // Opens the Logs folder under the same AppData\Local base as the constructor's config
        // path, in Explorer, creating the folder first if it is missing. Failures are only logged.
        private void openLogsFolder()
        {
            try
            {
                string logFilePath = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)), @"Local\SylaRo\"
                + @"ConfigFiles\SylaRo Plugin Navisworks\"+ "Logs");

                if (!string.IsNullOrEmpty(logFilePath))
                {
                    if (!Directory.Exists(logFilePath))
                    {
                        Directory.CreateDirectory(logFilePath);
                    }

                    System.Diagnostics.Process commandPromptProcess = System.Diagnostics.Process.Start("explorer.exe", logFilePath);
                }

            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoNavisworksPlugin", "openLogsFolder", exp.Message, UtilityClass.LogType.Error);
            }
            
        }
    }
}
