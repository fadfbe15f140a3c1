/*
 * Shows a WPF panel of issue logs linked to saved viewpoints in the active Navisworks document.
 * The panel has three combo-box filters and a text search. On load, a progress window's background
 * worker reads the viewpoint GUIDs from one named top-level folder on the UI thread. It then
 * fetches matching issue records and thumbnails through the data-access object, fills the Type,
 * Status and Severity combo boxes (each with an extra leading "All" entry) and closes the progress
 * window. A combo-box change rebuilds the shown list into the shared _lstFilters field. Pressing
 * Return in the search box narrows that list by substring.
 */
namespace FenriZo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Autodesk.Navisworks.Api.DocumentParts;
    using UtilityClass;

    /// <summary>
    /// Interaction logic for IssueLogsWPFUserControl.xaml
    /// </summary>
    public partial class IssueLogsWPFUserControl : UserControl
    {
        #region Module Level Variables
        /// <summary>
        /// GUIDs of the viewpoints found in the issue folder on the last load. The worker sets
        /// this; it is null until then.
        /// </summary>
        public List<Guid> _lstUUDISFetchedFromVP = null;
        /// <summary>
        /// Shared data-access object for every fetch here. Each call passes the configured user
        /// name and password.
        /// </summary>
        public DMRepoDAL dal = new DMRepoDAL();
        /// <summary>
        /// Every issue returned for the viewpoint GUIDs, with thumbnails attached. This is the base
        /// list that the filters and the search read from. It stays empty when no viewpoints are
        /// found or the lookup is skipped.
        /// </summary>
        public List<UtilityClass.IssueListItems> _lstIssueInfoItems = new List<IssueListItems>();
        /// <summary>
        /// Thumbnails fetched with the same GUID string as the issues. Each one is copied onto its
        /// matching issue during loading.
        /// </summary>
        public List<UtilityClass.ViewpointThumbnail> _lstVPThumbnails = new List<ViewpointThumbnail>();
        /// <summary>
        /// Result of the current combo filters. FilterComboList replaces it with a new list on
        /// every call. When every set filter is "All", it becomes the same list object as
        /// _lstIssueInfoItems rather than a copy. Search narrows this list when it has items.
        /// </summary>
        public List<UtilityClass.IssueListItems> _lstFilters;
        /// <summary>
        /// Last item picked in each combo box. It is null until that box has a selection, and a
        /// null selection means no filter on that field.
        /// </summary>
        public UtilityClass.IssueSeverity selectedSeverity = null;
        public UtilityClass.IssueStatus selectedStatus = null;
        public UtilityClass.IssueType selectedType = null;
        /// <summary>
        /// Description and code copied from the selected items by FilterComboList. Descriptions are
        /// compared case-insensitively against each issue. Codes are only used, with the
        /// descriptions, to spot the "All" entry. These keep their last values when the matching
        /// selection becomes null.
        /// </summary>
        public string _strSelectedSeverity = string.Empty;
        public string _strSelectedSeverityCode = string.Empty;
        public string _strSelectedStatus = string.Empty;
        public string _strSelectedStatusCode = string.Empty;
        public string _strSelectedType = string.Empty;
        public string _strSelectedTypeCode = string.Empty;
        /// <summary>
        /// Which combination of combo boxes currently has a selection. FilterComboList sets it and
        /// FilterListBasedOnSelectedCase switches on it.
        /// </summary>
        public SelectedFilters _SelectedCase = SelectedFilters.None;
        /// <summary>
        /// Set when the matching combo box holds the "All" entry inserted by
        /// LoadIssueMandatoryFields. Reset to false at the start of each FilterComboList call.
        /// </summary>
        public bool _bAllSeverity = false;
        public bool _bAllType = false;
        public bool _bAllStatus = false;
        /// <summary>
        /// Names the combination of boxes that have a selection. All means all three boxes have a
        /// selection, not that "All" was picked in them. None is only the starting value and
        /// matches no case in the filter switch.
        /// </summary>
        public enum SelectedFilters
        {
            All, _Status, _Severity, _Type, _StatusSeverity, _StatusType, _SeverityType, None
        }
        /// <summary>
        /// Progress window whose BackgroundWorker runs the load. It is kept so a second load can be
        /// refused while the worker is busy, and so each load step can close it on success or
        /// failure.
        /// </summary>
        private ProgressBar m_formProgressBar = null;
        #endregion Module Level Variables

        /// <summary>
        /// Constructor
        /// </summary>
        public IssueLogsWPFUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// User Control on Loaded Method to perform different User Control related operations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs on the dispatcher so the progress window is created and shown on the UI
                // thread. If the previous worker is still busy, only a message is shown and no
                // second load starts. This matters because WPF can raise Loaded again each time
                // the control is put back into the visual tree.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    if (m_formProgressBar != null && m_formProgressBar.BgWorker != null && m_formProgressBar.BgWorker.IsBusy)
                    {
                        MessageBox.Show("Another operation already in Progress.", "Please Wait... ");
                    }
                    else
                    {
                        // Each load gets a new progress window and worker. The DoWork handler is
                        // attached before RunWorkerAsync so the worker has it when it starts.
                        m_formProgressBar = new ProgressBar();
                        m_formProgressBar.labelContent = "Loading Issue Logs";
                        m_formProgressBar.BgWorker.DoWork += new DoWorkEventHandler(worker_IssueLogsPanel);
                        m_formProgressBar.Show();
                        m_formProgressBar.BgWorker.RunWorkerAsync();
                    }
                }));
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(IssueLogsWPFUserControl), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Background Worker method for loading Issue Logs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_IssueLogsPanel(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The host's saved viewpoints are read on the UI thread.
                _lstUUDISFetchedFromVP = Application.Current.Dispatcher.Invoke(() => FindUUIDsFromSavedViewpoints());
                // GetIssueInfoDetails returns early when there are no GUIDs, but the worker still
                // goes on to LoadIssueMandatoryFields. That method is where the progress window is
                // closed on the normal path.
                GetIssueInfoDetails(_lstUUDISFetchedFromVP);
                // The combo lists are bound only after the issue list is shown. Selections made
                // afterwards therefore filter the list that is already loaded.
                LoadIssueMandatoryFields();
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(IssueLogsWPFUserControl), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to find UUIDs from Saved viewpoints
        /// </summary>
        /// <returns></returns>
        public List<Guid> FindUUIDsFromSavedViewpoints()
        {
            Autodesk.Navisworks.Api.GroupItem folderItem = null;
            List<Guid> lstGuidFromViewpoints = new List<Guid>();
            try
            {
                // Reads whatever document is active in the host when called. The worker reaches
                // this through the dispatcher, so it runs on the UI thread.
                Autodesk.Navisworks.Api.Document doc = Autodesk.Navisworks.Api.Application.ActiveDocument;
                DocumentSavedViewpoints savedViewpoints = doc.SavedViewpoints;
                // Only top-level saved items are checked. The first group whose display name
                // equals the configured folder name is used, and any later ones are ignored. With
                // no such folder the returned list stays empty.
                foreach (Autodesk.Navisworks.Api.SavedItem saveditem in savedViewpoints.Value)
                {
                    if (saveditem.IsGroup && saveditem.DisplayName == ConfigurationHandler.ISSUE_FOLDER_NAME)
                    {
                        folderItem = saveditem as Autodesk.Navisworks.Api.GroupItem;
                        break;
                    }
                }
                if (folderItem != null)
                {
                    // Only the folder's viewpoints are read; a nested group is passed over.
                    foreach (Autodesk.Navisworks.Api.SavedViewpoint item in folderItem.Children.OfType<Autodesk.Navisworks.Api.SavedViewpoint>())
                    {
                        // Viewpoints with an empty GUID are skipped, so the list holds only GUIDs
                        // that can be sent to the lookups.
                        if (item.Guid != Guid.Empty)
                        {
                            lstGuidFromViewpoints.Add(item.Guid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the progress window is closed here and the list collected so far is
                // still returned. The worker then goes on with those GUIDs.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m_formProgressBar.Close();
                }));
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(FindUUIDsFromSavedViewpoints), ex.Message, LogType.Error);
            }
            return lstGuidFromViewpoints;
        }

        /// <summary>
        /// Method to get Issue Info details like Type, Status, Severity, ID, Resp etc. from Saved viewpoints.
        /// </summary>
        /// <param name="_lstUUIDs"></param>
        public void GetIssueInfoDetails(List<Guid> _lstUUIDs)
        {
            try
            {
                string strUUIDS = string.Empty;
                string issueLogErr = string.Empty;
                string issueStatusErr = string.Empty;
                string issueSeverityErr = string.Empty;
                string issueTypeErr = string.Empty;
                string issueRespErr = string.Empty;
                string vpThumnailErr = string.Empty;
                string vpThumnailResult = string.Empty;
                // Builds one upper-case, comma-separated string of all GUIDs with dashes removed.
                // For example, 12345678-9abc-def0-1234-56789abcdef0 becomes
                // 123456789ABCDEF0123456789ABCDEF0, and a second GUID follows after a comma. A
                // null or empty list shows a message instead, and neither lookup is called.
                if (_lstUUIDs != null && _lstUUIDs.Count > 0)
                {
                    string result = string.Join(",", _lstUUIDs);
                    if (result.Contains("-"))
                    {
                        result = result.Replace("-", "");
                    }
                    strUUIDS = result.ToUpper();
                }
                else
                {
                    LoadFilterLogsPanel("No Viewpoints exists for SylaRo Issues folder.");
                    return;
                }
                if (!string.IsNullOrEmpty(strUUIDS))
                {
                    // The issue lookup also returns log, status and severity error strings through
                    // out parameters. The log and severity strings pick the message shown when no
                    // issues come back.
                    _lstIssueInfoItems = dal.getIssueInfoData(ConfigurationHandler.userName, ConfigurationHandler.password, strUUIDS, out issueLogErr, out issueStatusErr, out issueSeverityErr);
                }
                if (_lstIssueInfoItems != null && _lstIssueInfoItems.Count > 0)
                {
                    // Thumbnails are fetched only when at least one issue came back, using the
                    // same GUID string.
                    _lstVPThumbnails = dal.getViewpointThumbnail(ConfigurationHandler.userName, ConfigurationHandler.password, strUUIDS, out issueRespErr, out vpThumnailErr, out vpThumnailResult);
                    if (_lstVPThumbnails != null && _lstVPThumbnails.Count > 0)
                    {
                        foreach (ViewpointThumbnail item in _lstVPThumbnails)
                        {
                            // Each thumbnail is attached to the first issue whose identifier
                            // equals its UUId. Thumbnails with no matching issue are skipped, and
                            // issues without a thumbnail keep their VPImage as it was.
                            var issueInfo = _lstIssueInfoItems.Find(x => x.PmItem.IssueUniqueIdentifier == item.UUId);
                            if (issueInfo != null)
                            {
                                issueInfo.VPImage = item.VPThumnail;
                            }
                        }
                    }
                    // The whole fetched list is shown first, before any combo filter has been
                    // applied.
                    LoadIssueLogsPanel(_lstIssueInfoItems);
                }
                else
                {
                    // Both the log error and the severity error lead to the same branch; the
                    // severity error is shown when there is no log error.
                    if (!string.IsNullOrEmpty(issueLogErr) || !string.IsNullOrEmpty(issueSeverityErr))
                    {
                        LoadFilterLogsPanel(!string.IsNullOrEmpty(issueLogErr) ? issueLogErr : issueSeverityErr);
                    }
                    else
                    {
                        // Generic message for an empty result when neither error string was
                        // filled.
                        LoadFilterLogsPanel("Cannot complete this operation.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Closes the progress window on failure so it does not stay open. The worker still
                // calls LoadIssueMandatoryFields afterwards.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m_formProgressBar.Close();
                }));
                Log.WriteLog(nameof(IssueLogsWPFUserControl), "LoadIssueInfoData", ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to load mandatory fields for Issue.
        /// </summary>
        public void LoadIssueMandatoryFields()
        {
            try
            {
                // Fetches the Status, Severity and Type lists in one call, as Item1, Item2 and
                // Item3 of the result. resultIssueDetails must be exactly "success" for any of
                // them to be bound.
                var _issueDetails = dal.GetMandatoryFieldsforIssue(ConfigurationHandler.userName, ConfigurationHandler.password, out string resultIssueDetails, out string resultTypeCode, out string errMsgIssueDetails);
                // Both branches apply the same steps; this check picks whether to run them
                // directly or marshal them to the UI thread. When called from the worker, the
                // Invoke branch is the one that runs.
                if (this.Dispatcher.CheckAccess())
                {
                    #region Issue Details
                    // On failure an error box shows the returned message, and no combo box gets
                    // items.
                    if (resultIssueDetails != "success")
                    {
                        ErrorBox.Show("SylaRo ECM", "Some problem occurred while fetching Issue Details. Please, try again.", errMsgIssueDetails, System.Drawing.SystemIcons.Error);
                    }
                    else
                    {
                        // Each list is checked on its own, so one missing list shows a message
                        // while the others are still bound.
                        if (_issueDetails.Item3 == null)
                        {
                            MessageBox.Show("Some problem occurred while fetching Issue Types. Please, try again.");
                        }
                        else
                        {
                            // A synthetic "All" entry with the configured code and text is
                            // inserted at index 0 of the fetched list, which then becomes the
                            // combo source. FilterComboList recognises this entry as "no narrowing
                            // on this field".
                            IssueType issueTypeAll = new IssueType();
                            issueTypeAll.IssueTypeCode = ConfigurationHandler.SELECTED_ALL_TYPECODE;
                            issueTypeAll.IssueTypeDesc = ConfigurationHandler.SELECTED_ALL;
                            _issueDetails.Item3.Insert(0, issueTypeAll);
                            cbTypeList.ItemsSource = _issueDetails.Item3;
                        }
                        if (_issueDetails.Item1 == null)
                        {
                            MessageBox.Show("Some problem occurred while fetching Issue Status. Please, try again.");
                        }
                        else
                        {
                            // Same leading "All" entry for the status list, using the
                            // status-specific code.
                            IssueStatus issueStatusAll = new IssueStatus();
                            issueStatusAll.IssueStatusCode = ConfigurationHandler.SELECTED_ALL_STATUSCODE;
                            issueStatusAll.IssueStatusDesc = ConfigurationHandler.SELECTED_ALL;
                            _issueDetails.Item1.Insert(0, issueStatusAll);
                            cbstatusList.ItemsSource = _issueDetails.Item1;
                        }
                        if (_issueDetails.Item2 == null)
                        {
                            MessageBox.Show("Some problem occurred while fetching Issue Severity. Please, try again.");
                        }
                        else
                        {
                            // Same leading "All" entry for the severity list, using the
                            // severity-specific code.
                            IssueSeverity issueSeverityAll = new IssueSeverity();
                            issueSeverityAll.IssueSeverityCode = ConfigurationHandler.SELECTED_ALL_SEVERITYCODE;
                            issueSeverityAll.IssueSeverityDesc = ConfigurationHandler.SELECTED_ALL;
                            _issueDetails.Item2.Insert(0, issueSeverityAll);
                            cbSeverityList.ItemsSource = _issueDetails.Item2;
                        }
                    }
                    #endregion
                }
                else
                {
                    // Marshals the same binding steps to the UI thread and blocks the worker until
                    // they finish. The progress window is therefore closed only after the combo
                    // boxes are set.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        #region Issue Details
                        if (resultIssueDetails != "success")
                        {
                            ErrorBox.Show("SylaRo ECM", "Some problem occurred while fetching Issue Details. Please, try again.", errMsgIssueDetails, System.Drawing.SystemIcons.Error);
                            // Leaves only the lambda. The progress window is still closed below.
                            return;
                        }
                        else
                        {
                            if (_issueDetails.Item3 == null)
                            {
                                MessageBox.Show("Some problem occurred while fetching Issue Types. Please, try again.");
                            }
                            else
                            {
                                IssueType issueTypeAll = new IssueType();
                                issueTypeAll.IssueTypeCode = ConfigurationHandler.SELECTED_ALL_TYPECODE;
                                issueTypeAll.IssueTypeDesc = ConfigurationHandler.SELECTED_ALL;
                                _issueDetails.Item3.Insert(0, issueTypeAll);
                                cbTypeList.ItemsSource = _issueDetails.Item3;
                            }
                            if (_issueDetails.Item1 == null)
                            {
                                MessageBox.Show("Some problem occurred while fetching Issue Status. Please, try again.");
                            }
                            else
                            {
                                IssueStatus issueStatusAll = new IssueStatus();
                                issueStatusAll.IssueStatusCode = ConfigurationHandler.SELECTED_ALL_STATUSCODE;
                                issueStatusAll.IssueStatusDesc = ConfigurationHandler.SELECTED_ALL;
                                _issueDetails.Item1.Insert(0, issueStatusAll);
                                cbstatusList.ItemsSource = _issueDetails.Item1;
                            }
                            if (_issueDetails.Item2 == null)
                            {
                                MessageBox.Show("Some problem occurred while fetching Issue Severity. Please, try again.");
                            }
                            else
                            {
                                IssueSeverity issueSeverityAll = new IssueSeverity();
                                issueSeverityAll.IssueSeverityCode = ConfigurationHandler.SELECTED_ALL_SEVERITYCODE;
                                issueSeverityAll.IssueSeverityDesc = ConfigurationHandler.SELECTED_ALL;
                                _issueDetails.Item2.Insert(0, issueSeverityAll);
                                cbSeverityList.ItemsSource = _issueDetails.Item2;
                            }
                        }
                        #endregion
                    }));
                }
                // Normal-path close of the progress window. It is reached whether or not the fetch
                // reported "success".
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m_formProgressBar.Close();
                }));
            }
            catch (Exception ex)
            {
                // On an exception the progress window is closed here instead and the error is
                // logged.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m_formProgressBar.Close();
                }));
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(LoadIssueMandatoryFields), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to load Issue logs in scroll wrapper.
        /// </summary>
        /// <param name="lstIssueInfoItems"></param>
        public void LoadIssueLogsPanel(List<IssueListItems> lstIssueInfoItems)
        {
            try
            {
                // Runs on the UI thread because the caller can be the background worker. The panel
                // is cleared first so the new list replaces whatever was shown.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    stkPnlIssueList.Children.Clear();
                    if (lstIssueInfoItems != null && lstIssueInfoItems.Count > 0)
                    {
                        foreach (var item in lstIssueInfoItems)
                        {
                            // One detail control per issue, added in list order. Its displayed
                            // fields are copied from the nested PmItem, Severity, Status, Type and
                            // IssueResp objects, and the thumbnail from VPImage.
                            IssueLogDetailsWPFUserControl _issueLog = new IssueLogDetailsWPFUserControl(item);
                            _issueLog.IssueId = item.PmItem.Descid;
                            _issueLog.IssueTitle = item.PmItem.IssueTitle;
                            _issueLog._IssueSeverity = item.Severity.IssueSeverityDesc;
                            _issueLog._IssueStatus = item.Status.IssueStatusDesc;
                            _issueLog._IssueType = item.Type.IssueTypeDesc;
                            _issueLog._IssueResp = item.IssueResp.IssueRespContactName;
                            _issueLog.ViewpointImage = item.VPImage;
                            stkPnlIssueList.Children.Add(_issueLog);
                        }
                    }
                    else
                    {
                        // A null or empty list shows a message instead. LoadFilterLogsPanel's own
                        // Invoke runs inline here, since this code is already on the UI thread.
                        LoadFilterLogsPanel("No Issue or Viewpoint exists.");
                    }
                }));
            }
            catch (Exception ex)
            {
                // Closes the progress window and logs when building the panel throws.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m_formProgressBar.Close();
                }));
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(LoadIssueLogsPanel), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to handle SelectionChanged event for Status combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbstatusList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem is cast with "as", so a null or non-IssueStatus item becomes null
                // and clears the status filter. The whole filter is then rebuilt from all three
                // current selections.
                selectedStatus = (sender as ComboBox).SelectedItem as IssueStatus;
                FilterComboList();
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(cbstatusList_SelectionChanged), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to handle SelectionChanged event for Type combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Same as for status: a null selection clears the type filter before the rebuild.
                selectedType = (sender as ComboBox).SelectedItem as IssueType;
                FilterComboList();
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(cbTypeList_SelectionChanged), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to handle SelectionChanged event for Severity combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbSeverityList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Same as for status: a null selection clears the severity filter before the
                // rebuild.
                selectedSeverity = (sender as ComboBox).SelectedItem as IssueSeverity;
                FilterComboList();
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(cbSeverityList_SelectionChanged), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to filter Combo list on combo Item selection changed event.
        /// </summary>
        public void FilterComboList()
        {
            // A fresh list on each call, so the filter branches add to an empty list rather than
            // to the previous result.
            _lstFilters = new List<UtilityClass.IssueListItems>();
            try
            {
                bool bSeverity = false;
                bool bStatus = false;
                bool bType = false;
                // The three "All" flags are reset on each call. They are set again only for a box
                // that currently holds the "All" entry.
                _bAllSeverity = false;
                _bAllStatus = false;
                _bAllType = false;
                if (selectedSeverity != null)
                {
                    _strSelectedSeverity = selectedSeverity.IssueSeverityDesc;
                    _strSelectedSeverityCode = selectedSeverity.IssueSeverityCode;
                    bSeverity = true;
                    // For severity, both the description and the code must equal the "All" values.
                    // Status and type below accept either one.
                    if (_strSelectedSeverity == ConfigurationHandler.SELECTED_ALL && _strSelectedSeverityCode == ConfigurationHandler.SELECTED_ALL_SEVERITYCODE)
                    {
                        _bAllSeverity = true;
                    }
                }
                if (selectedStatus != null)
                {
                    _strSelectedStatus = selectedStatus.IssueStatusDesc;
                    _strSelectedStatusCode = selectedStatus.IssueStatusCode;
                    bStatus = true;
                    if (_strSelectedStatus == ConfigurationHandler.SELECTED_ALL || _strSelectedStatusCode == ConfigurationHandler.SELECTED_ALL_STATUSCODE)
                    {
                        _bAllStatus = true;
                    }
                }
                if (selectedType != null)
                {
                    _strSelectedType = selectedType.IssueTypeDesc;
                    _strSelectedTypeCode = selectedType.IssueTypeCode;
                    bType = true;
                    if (_strSelectedType == ConfigurationHandler.SELECTED_ALL || _strSelectedTypeCode == ConfigurationHandler.SELECTED_ALL_TYPECODE)
                    {
                        _bAllType = true;
                    }
                }

                // Picks the case from which boxes have any selection. For example, status and type
                // set with severity null gives _StatusType. When no box has a selection,
                // _SelectedCase keeps its previous value.
                if (bSeverity && bStatus && bType)
                {
                    _SelectedCase = SelectedFilters.All;
                }
                else if (bStatus && bSeverity)
                {
                    _SelectedCase = SelectedFilters._StatusSeverity;
                }
                else if (bSeverity && bType)
                {
                    _SelectedCase = SelectedFilters._SeverityType;
                }
                else if (bStatus && bType)
                {
                    _SelectedCase = SelectedFilters._StatusType;
                }
                else if (bStatus)
                {
                    _SelectedCase = SelectedFilters._Status;
                }
                else if (bType)
                {
                    _SelectedCase = SelectedFilters._Type;
                }
                else if (bSeverity)
                {
                    _SelectedCase = SelectedFilters._Severity;
                }
                // The returned list is the _lstFilters field itself, filled by the switch.
                _lstFilters = FilterListBasedOnSelectedCase(_SelectedCase);
                // An empty result shows a no-match message only when issues were loaded. With
                // nothing loaded, the panel keeps its earlier message.
                if (_lstFilters != null && _lstFilters.Count > 0)
                {
                    LoadIssueLogsPanel(_lstFilters);
                }
                else
                {
                    if (_lstIssueInfoItems != null && _lstIssueInfoItems.Count > 0)
                    {
                        LoadFilterLogsPanel("No Issues Found for these Filters.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(FilterComboList), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to filter issue logs on the basis of combo filters selected.
        /// </summary>
        /// <param name="_SelectedCase"></param>
        public List<UtilityClass.IssueListItems> FilterListBasedOnSelectedCase(SelectedFilters _SelectedCase)
        {
            try
            {
                // Branches that add items append to _lstFilters, which the caller has just
                // replaced with a new list. Branches where every set filter is "All" point
                // _lstFilters at _lstIssueInfoItems itself. Comparisons lower-case the
                // descriptions on both sides, so "Open" matches "OPEN".
                switch (_SelectedCase)
                {
                    case SelectedFilters.All:
                        // In the All case, fields set to "All" are dropped by recursing into the
                        // case for the remaining fields. The recursive call writes into the same
                        // _lstFilters field, so its return value is not needed here. For example,
                        // status "All", severity "High" and type "Clash" recurses into
                        // _SeverityType and keeps issues matching both "High" and "Clash".
                        if (_bAllSeverity && _bAllStatus && _bAllType)
                        {
                            _lstFilters = _lstIssueInfoItems;
                        }
                        else if (_bAllType && _bAllStatus)
                        {
                            FilterListBasedOnSelectedCase(SelectedFilters._Severity);
                        }
                        else if (_bAllType && _bAllSeverity)
                        {
                            FilterListBasedOnSelectedCase(SelectedFilters._Status);
                        }
                        else if (_bAllSeverity && _bAllStatus)
                        {
                            FilterListBasedOnSelectedCase(SelectedFilters._Type);
                        }
                        else if (_bAllType)
                        {
                            FilterListBasedOnSelectedCase(SelectedFilters._StatusSeverity);
                        }
                        else if (_bAllStatus)
                        {
                            FilterListBasedOnSelectedCase(SelectedFilters._SeverityType);
                        }
                        else if (_bAllSeverity)
                        {
                            FilterListBasedOnSelectedCase(SelectedFilters._StatusType);
                        }
                        else
                        {
                            // With no "All" picked, an issue is kept only when its severity,
                            // status and type descriptions all match.
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Severity.IssueSeverityDesc.ToLower() == _strSelectedSeverity.ToLower() && item.Status.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower() && item.Type.IssueTypeDesc.ToLower() == _strSelectedType.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        break;
                    case SelectedFilters._SeverityType:
                        // Both "All" gives the whole list. If one is "All", only the other field
                        // is matched. With neither, both must match.
                        if (_bAllSeverity && _bAllType)
                        {
                            _lstFilters = _lstIssueInfoItems;
                        }
                        else if (_bAllType)
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Severity.IssueSeverityDesc.ToLower() == _strSelectedSeverity.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        else if (_bAllSeverity)
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Type.IssueTypeDesc.ToLower() == _strSelectedType.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Severity.IssueSeverityDesc.ToLower() == _strSelectedSeverity.ToLower() && item.Type.IssueTypeDesc.ToLower() == _strSelectedType.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        break;
                    case SelectedFilters._StatusSeverity:
                        // Same pattern for severity and status: both "All" gives everything, one
                        // "All" matches the other field alone, neither matches both.
                        if (_bAllSeverity && _bAllStatus)
                        {
                            _lstFilters = _lstIssueInfoItems;
                        }
                        else if (_bAllStatus)
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Severity.IssueSeverityDesc.ToLower() == _strSelectedSeverity.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        else if (_bAllSeverity)
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Status.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Severity.IssueSeverityDesc.ToLower() == _strSelectedSeverity.ToLower() && item.Status.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        break;
                    case SelectedFilters._StatusType:
                        // Same pattern for status and type.
                        if (_bAllStatus && _bAllType)
                        {
                            _lstFilters = _lstIssueInfoItems;
                        }
                        else if (_bAllStatus)
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Type.IssueTypeDesc.ToLower() == _strSelectedType.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        else if (_bAllType)
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Status.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Status.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower() && item.Type.IssueTypeDesc.ToLower() == _strSelectedType.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        break;
                    case SelectedFilters._Type:
                        // Single-field cases: "All" gives the whole list, otherwise only issues
                        // whose description matches the selection are kept.
                        if (_bAllType)
                        {
                            _lstFilters = _lstIssueInfoItems;
                        }
                        else
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Type.IssueTypeDesc.ToLower() == _strSelectedType.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        break;
                    case SelectedFilters._Status:
                        if (_bAllStatus)
                        {
                            _lstFilters = _lstIssueInfoItems;
                        }
                        else
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Status.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        break;
                    case SelectedFilters._Severity:
                        if (_bAllSeverity)
                        {
                            _lstFilters = _lstIssueInfoItems;
                        }
                        else
                        {
                            foreach (var item in _lstIssueInfoItems)
                            {
                                if (item.Severity.IssueSeverityDesc.ToLower() == _strSelectedSeverity.ToLower())
                                {
                                    _lstFilters.Add(item);
                                }
                            }
                        }
                        break;
                    // None, and any other value, leaves _lstFilters as the caller set it.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(FilterListBasedOnSelectedCase), ex.Message, LogType.Error);
            }
            // Returns the shared field. Exceptions are logged, and whatever was collected before
            // them is returned.
            return _lstFilters;
        }

        /// <summary>
        /// Method to load filter logs panel on issue log scroll wrapper.
        /// </summary>
        /// <param name="value"></param>
        public void LoadFilterLogsPanel(string value)
        {
            try
            {
                // Replaces the panel content with one centred, wrapping message. It is marshalled
                // to the UI thread because the loader calls it from the worker.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    stkPnlIssueList.Children.Clear();
                    TextBlock txtBlock = new TextBlock();
                    txtBlock.Text = value;
                    txtBlock.FontSize = 16;
                    txtBlock.TextWrapping = TextWrapping.WrapWithOverflow;
                    txtBlock.HorizontalAlignment = HorizontalAlignment.Center;
                    txtBlock.VerticalAlignment = VerticalAlignment.Center;
                    txtBlock.Margin = new Thickness(5);
                    stkPnlIssueList.Children.Add(txtBlock);
                }));
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(LoadFilterLogsPanel), ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Method to handle KeyUp event for filter text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbxSearch_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                List<IssueListItems> _filterViaSearch = new List<IssueListItems>();
                // Only Return triggers a search; other keys change nothing.
                if (e.Key == Key.Return)
                {
                    // Clears the panel first; every path below fills it again.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        stkPnlIssueList.Children.Clear();
                    }));
                    // Empty text skips matching and restores the unsearched view in the else
                    // branch.
                    if (!string.IsNullOrEmpty(txtbxSearch.Text.ToLower()))
                    {
                        // Searches within the current filter result when it has items, otherwise
                        // over all loaded issues. A filter that matched nothing is therefore
                        // ignored by the search.
                        if (_lstFilters != null && _lstFilters.Count > 0)
                        {
                            foreach (var item in _lstFilters)
                            {
                                // An issue matches when the lower-cased search text is a substring
                                // of its title, Descid, responsible contact name, or severity,
                                // status or type description. For example, "pen" matches a title
                                // "Open door" and also any issue whose status is "Open".
                                if (item.PmItem.IssueTitle.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.PmItem.Descid.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.IssueResp.IssueRespContactName.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.Severity.IssueSeverityDesc.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.Status.IssueStatusDesc.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.Type.IssueTypeDesc.ToLower().Contains(txtbxSearch.Text.ToLower()))
                                {
                                    _filterViaSearch.Add(item);
                                }
                            }
                        }
                        else
                        {
                            if (_lstIssueInfoItems != null && _lstIssueInfoItems.Count > 0)
                            {
                                foreach (var item in _lstIssueInfoItems)
                                {
                                    if (item.PmItem.IssueTitle.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.PmItem.Descid.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.IssueResp.IssueRespContactName.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.Severity.IssueSeverityDesc.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.Status.IssueStatusDesc.ToLower().Contains(txtbxSearch.Text.ToLower())
                                    || item.Type.IssueTypeDesc.ToLower().Contains(txtbxSearch.Text.ToLower()))
                                    {
                                        _filterViaSearch.Add(item);
                                    }
                                }
                            }
                        }
                        // Matches are shown. With none, the message depends on whether any issues
                        // were loaded at all.
                        if (_filterViaSearch != null && _filterViaSearch.Count > 0)
                        {
                            LoadIssueLogsPanel(_filterViaSearch);
                        }
                        else
                        {
                            if (_lstIssueInfoItems != null && _lstIssueInfoItems.Count > 0)
                            {
                                LoadFilterLogsPanel("No Issues Found for these Filters.");
                            }
                            else
                            {
                                LoadFilterLogsPanel("No Issues exists.");
                            }
                        }
                    }
                    else
                    {
                        // Empty search text shows the current filter result, or all issues when
                        // that result is empty.
                        if (_lstFilters != null && _lstFilters.Count > 0)
                        {
                            LoadIssueLogsPanel(_lstFilters);
                        }
                        else
                        {
                            if (_lstIssueInfoItems != null && _lstIssueInfoItems.Count > 0)
                            {
                                LoadIssueLogsPanel(_lstIssueInfoItems);
                            }
                            else
                            {
                                LoadFilterLogsPanel("No Issues exists.");
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(nameof(IssueLogsWPFUserControl), nameof(txtbxSearch_KeyUp), ex.Message, LogType.Error);
            }
        }
    }
}
