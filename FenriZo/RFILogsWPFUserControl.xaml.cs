/*
 * Loads the RFI log list for the active Navisworks document and lets the user narrow it with two
 * dropdowns and a search box. When the control loads, a background worker reads the GUIDs of the
 * saved viewpoints in the configured RFI folder. It sends them through DMRepoDAL to fetch RFI
 * details and thumbnails, fills the status dropdown from the mandatory-field call, builds the
 * responsibility dropdown from the fetched RFIs, and then closes the progress window. Every panel
 * update goes through the dispatcher, so the same methods work from the worker thread and from UI
 * events. _lstRFIInfoItems holds the full result; the dropdown handlers rebuild _lstRFIFilters
 * from it, and the search box searches _lstRFIFilters when it has items, else the full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Data;
using Application = System.Windows.Application;
using UtilityClass;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for RFILogsWPFUserControl.xaml
    /// </summary>
    public partial class RFILogsWPFUserControl : System.Windows.Controls.UserControl
    {

        #region Data Fetching

        //Global variable for loading screen
        ProgressBar m_formProgressBar;

        //To store linked UUIDs which are also present in SylaRo
        public List<Guid> _lstUUDISFetchedFromVP = null;

        //To Store all the details for RFI and its Viewpoint
        public List<RFIListItems> _lstRFIInfoItems = new List<RFIListItems>();

        //To Store all the viewpoint thumbnails for each RFI and Uuids
        public List<ViewpointThumbnail> _lstVPThumbnails = new List<ViewpointThumbnail>();

        //To Store the current details of selected filters in dropdown
        public IssueStatus selectedStatus = null;
        /// <summary>
        /// Set by cbRespList_SelectionChanged and null until a responsibility is picked;
        /// FilterComboList reads null as no responsibility filter.
        /// </summary>
        public IssueResponsibility selectedResp = null;

        //To store filtered details
        public List<RFIListItems> _lstRFIFilters = null;

        //To store whether status is all or not
        public bool _bStatusAll = false;

        //To store whether resp is all or not
        public bool _bRespAll = false;

        //To Store the values of the filters
        public string _strSelectedResp = string.Empty;
        /// <summary>
        /// Name and code of the last responsibility chosen. FilterComboList matches RFIs by the
        /// name only and uses the code only to recognise the 'all' entry.
        /// </summary>
        public string _strSelectedRespCode = string.Empty;
        /// <summary>
        /// Same for status: the description is matched against each RFI, while the class code,
        /// together with the description, identifies the 'all' entry added by
        /// LoadRFIMandatoryFields.
        /// </summary>
        public string _strSelectedStatus = string.Empty;
        public string _strSelectedStatusCode = string.Empty;

        //For dal stuff
        public DMRepoDAL dal = new DMRepoDAL();

        //To store which filter is selected from the dropdown
        public SelectedFilters _selectedCase = SelectedFilters.None;

        /// <summary>
        /// Records which dropdowns have a value: Status or Resp when one has a value, All when both
        /// do, and None before any selection. FilterComboList switches on it.
        /// </summary>
        public enum SelectedFilters
        {
            Status,
            Resp,
            All,
            /// <summary>
            /// Initial value. FilterComboList's switch has no case for it, so no filtering happens
            /// while it stays None.
            /// </summary>
            None
        }

        /// <summary>
        /// For Rfi Logs creation
        /// </summary>
        public RFILogsWPFUserControl()
        {
            // Builds the XAML-defined elements, including stkPnlRFIList, cbstatusList, cbRespList
            // and txtbxSearch that the methods below use.
            InitializeComponent();
        }

        /// <summary>
        /// Starts the background load each time the control raises Loaded; the work itself runs in
        /// worker_RFILogsPanel.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Dispatcher.Invoke on the application's dispatcher runs the setup synchronously
                // on the UI thread, where the progress window has to be created and shown.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // A progress window whose worker is still running means an earlier load is in
                    // progress, so this one is dropped with a message instead of starting a second
                    // worker on the same fields.
                    if (m_formProgressBar != null && m_formProgressBar.BgWorker != null)
                    {
                        if (m_formProgressBar.BgWorker.IsBusy)
                        {
                            MessageBox.Show("Another operation already in Progress.", "Please Wait... ");
                            return;
                        }
                    }

                    // A fresh progress window and worker are made for each load. The DoWork
                    // handler must be attached before RunWorkerAsync, or the worker would run
                    // without calling worker_RFILogsPanel.
                    m_formProgressBar = new ProgressBar();
                    m_formProgressBar.labelContent = "Loading RFI Logs";
                    m_formProgressBar.BgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_RFILogsPanel);

                    // Shown before the worker starts, so the window exists when the loading
                    // methods call Close on it.
                    m_formProgressBar.Show();
                    // RunWorkerAsync returns at once; the rest of the load happens on the worker.
                    m_formProgressBar.BgWorker.RunWorkerAsync();
                });
            }
            catch (Exception ex)
            {
                // Failures here are only logged; the panel stays as it was.
                Log.WriteLog("RFILogsWPFUserControl", "UserControl_Loaded", ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Runs on the worker's thread. The order matters: the GUID list feeds GetRFIInfoDetails,
        /// which fills _lstRFIInfoItems for LoadResponsibilityFromData, and
        /// LoadResponsibilityFromData closes the progress window as the last step.
        /// </summary>
        void worker_RFILogsPanel(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                //To Fetch the UUIDs from the viewpoints, on the UI thread that owns the host's document
                _lstUUDISFetchedFromVP = Application.Current.Dispatcher.Invoke(() => FindUUIDsFromSavedViewpoints());

                // With no GUIDs this returns early after showing a message, but the next two steps
                // still run and the progress window is still closed.
                GetRFIInfoDetails(_lstUUDISFetchedFromVP);
                LoadRFIMandatoryFields();
                LoadResponsibilityFromData();
            }
            catch (Exception ep)
            {
                Log.WriteLog("IssueLogsWPFUserControl", "IssueLogsWPFUserControl", ep.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Storing the pick and refiltering at once makes the two dropdowns combine: each change
        /// re-applies both current selections to the full list.
        /// </summary>
        private void cbstatusList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The 'as' casts give null when nothing is selected, which FilterComboList reads
                // as no status filter.
                this.selectedStatus = (sender as System.Windows.Controls.ComboBox).SelectedItem as IssueStatus;

                FilterComboList();
            }
            catch (Exception eu)
            {
                Log.WriteLog("RFILogsWPFUserControl", "cbstatusList_SelectionChanged", eu.Message, LogType.ERROR);
            }
        }

        private void cbRespList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Same as the status handler: a null item means no responsibility filter.
                this.selectedResp = (sender as System.Windows.Controls.ComboBox).SelectedItem as IssueResponsibility;

                FilterComboList();
            }
            catch (Exception eu)
            {
                Log.WriteLog("RFILogsWPFUserControl", "cbRespList_SelectionChanged", eu.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// Method to find all the viewpoints inside RFI Folder in Navisworks
        /// Added to Fetch UUIds details from the Viewpoints
        /// </summary>
        /// <returns>List of UUIds fetched from the folder</returns>
        public List<Guid> FindUUIDsFromSavedViewpoints()
        {
            Autodesk.Navisworks.Api.GroupItem _RFIGrp = null;
            List<Guid> _lstUUIDs = new List<Guid>();
            Document doc = null;
            Autodesk.Navisworks.Api.DocumentParts.DocumentSavedViewpoints viewpoints = null;

            try
            {
                // The active document belongs to the host's UI thread, which is why
                // worker_RFILogsPanel calls this method through Application.Current.Dispatcher.
                doc = Autodesk.Navisworks.Api.Application.ActiveDocument;
                viewpoints = doc.SavedViewpoints;

                // Only top-level saved items are scanned. The first group whose display name
                // equals ConfigurationHandler.RFI_FOLDER_NAME is taken, and any later group with
                // that name is ignored.
                foreach (SavedItem item in viewpoints.Value)
                {
                    if (item.IsGroup && item.DisplayName == ConfigurationHandler.RFI_FOLDER_NAME)
                    {
                        _RFIGrp = item as Autodesk.Navisworks.Api.GroupItem;
                        break;
                    }
                }

                // With no such folder the list comes back empty, which GetRFIInfoDetails turns
                // into the 'No Viewpoints' message.
                if (_RFIGrp != null)
                {
                    // Only the folder's viewpoints are read; a subfolder is passed over.
                    foreach (SavedViewpoint savedView in _RFIGrp.Children.OfType<SavedViewpoint>())
                    {
                        if (savedView.Guid != System.Guid.Empty)
                        {
                            _lstUUIDs.Add(savedView.Guid);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the progress window is closed here and the GUIDs collected so far are
                // still returned, so the worker carries on with them.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                });

                Log.WriteLog("RFILogsWPFUserControl", "FindUUIDsFromSavedViewpoints", e.Message, LogType.ERROR);
            }

            return _lstUUIDs;
        } 

        /// <summary>
        /// To Fetch All the Rfi Details linked with the Uuid
        /// </summary>
        /// <param name="_lstUUIDs"></param>
        public void GetRFIInfoDetails(List<Guid> _lstUUIDs)
        {
            try
            {
                string _strUuIds = string.Empty;
                string resultRFIDetails = string.Empty;
                string strErrRFIDetailsMsg = string.Empty;
                string strWarningRFIDetails = string.Empty;

                string resultVpThumb = string.Empty;
                string strErrVpThumbMsg = string.Empty;
                string strWarningVpThumb = string.Empty;

                // The GUIDs become one comma-separated, hyphen-free, upper-case string. For
                // example, 1b4e28ba-2fa1-11d2-883f-0016d3cca427 and
                // 6fa459ea-ee8a-3ca4-894e-db77e160355e give
                // 1B4E28BA2FA111D2883F0016D3CCA427,6FA459EAEE8A3CA4894EDB77E160355E.
                if (_lstUUIDs != null && _lstUUIDs.Count > 0)
                {
                    string strUUids = String.Join<Guid>(",", _lstUUIDs);

                    if (strUUids.Contains("-"))
                    {
                        strUUids = strUUids.Replace("-", string.Empty);
                    }

                    _strUuIds = strUUids.ToUpper();
                }
                else
                {
                    // A null or empty list stops here with a message, and _lstRFIInfoItems keeps
                    // whatever it held before.
                    LoadFilterLogsPanel("No Viewpoints exists for SylaRo RFIs folder.");
                    return;
                }

                if (!string.IsNullOrEmpty(_strUuIds))
                {
                    // The same key string is used for both service calls; the out parameters carry
                    // the server's result, error and warning texts.
                    _lstRFIInfoItems = dal.getRFIInfoData(ConfigurationHandler.userName, ConfigurationHandler.password, _strUuIds, out resultRFIDetails, out strErrRFIDetailsMsg, out strWarningRFIDetails);
                }

                if (_lstRFIInfoItems != null && _lstRFIInfoItems.Count > 0)
                {
                    // Thumbnails are requested only when at least one RFI came back.
                    _lstVPThumbnails = dal.getViewpointThumbnail(ConfigurationHandler.userName, ConfigurationHandler.password, _strUuIds, out resultVpThumb, out strErrVpThumbMsg, out strWarningVpThumb);

                    if (_lstVPThumbnails != null && _lstVPThumbnails.Count > 0)
                    {
                        foreach (var item in _lstVPThumbnails)
                        {
                            // Find returns the first RFI whose RFIUUID equals the thumbnail's
                            // UUId, so only that RFI gets the image. Thumbnails with no matching
                            // RFI are dropped, and RFIs with no thumbnail keep their VPImage.
                            RFIListItems _objRFIDetails = _lstRFIInfoItems.Find(x => x.pmItem.RFIUUID == item.UUId);

                            if (_objRFIDetails != null)
                            {
                                _objRFIDetails.VPImage = item.VPThumnail;
                            }
                        }
                    }

                    // Shows the full list; the filters and the search later work from this same
                    // _lstRFIInfoItems.
                    LoadRFILogsPanel(_lstRFIInfoItems);
                }
                else
                {
                    // When the server sent a result or warning text, the result text is shown as the
                    // panel message, or the warning when there is no result. A generic message is
                    // used only when both are empty.
                    if (!string.IsNullOrEmpty(resultRFIDetails) || !string.IsNullOrEmpty(strWarningRFIDetails))
                    {
                        LoadFilterLogsPanel(!string.IsNullOrEmpty(resultRFIDetails) ? resultRFIDetails : strWarningRFIDetails);
                    }
                    else
                    {
                        LoadFilterLogsPanel("Cannot complete this operation.");
                    }
                }
            }
            catch (Exception r)
            {                
                // Closes the progress window on failure, because LoadResponsibilityFromData may
                // not get far enough to close it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                });

                Log.WriteLog("RFILogsWPFUserControl", "GetRFIInfoDetails", r.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To Load Rfi Details in the panel
        /// </summary>
        public void LoadRFILogsPanel(List<RFIListItems> lstRFIInfoItems)
        {
            try
            {
                // Marshalled through the control's dispatcher, so both the worker thread and UI
                // handlers can call this. Clearing the panel first makes each call replace the
                // shown list rather than append to it.
                this.Dispatcher.Invoke(() =>
                {
                    this.stkPnlRFIList.Children.Clear();

                    if (lstRFIInfoItems != null && lstRFIInfoItems.Count > 0)
                    {
                        foreach (var item in lstRFIInfoItems)
                        {
                            // One detail control per RFI, in list order. The control receives the
                            // item in its constructor and also has these display fields set one by
                            // one.
                            RFILogDetailsWPFUserControl _obj = new RFILogDetailsWPFUserControl(item);

                            _obj.RFIID = item.pmItem.Descid;
                            _obj.RFITitle = item.pmItem.RFITitle;
                            _obj._RFIStatus = item.RFIStatus.IssueStatusDesc;
                            _obj._RFIResp = item.RFIResp.IssueRespContactName;
                            _obj.DueDate = item.dueDate;
                            _obj.ViewpointImage = item.VPImage;

                            // Only one of the two texts is passed on: the question when it has
                            // text, otherwise the answer.
                            if (!string.IsNullOrEmpty(item.Question))
                            {
                                _obj.Question = item.Question;
                            }
                            else if (!string.IsNullOrEmpty(item.Answer))
                            {
                                _obj.Answer = item.Answer;
                            }

                            this.stkPnlRFIList.Children.Add(_obj);
                        }
                    }
                    else
                    {
                        // A null or empty list shows a message instead. LoadFilterLogsPanel's own
                        // Invoke runs inline here, because this code is already on the dispatcher
                        // thread.
                        LoadFilterLogsPanel("No RFI or Viewpoint exists.");
                    }
                });
            }
            catch (Exception e)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                });

                Log.WriteLog("RFILogsWPFUserControl", "LoadRFILogsPanel", e.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To Load all the Rfi Mandatory Fields Details like Status, Type, Resp
        /// </summary>
        public void LoadRFIMandatoryFields()
        {
            try
            {
                string resultRFIDetails;
                string errMsgRFIDetails;
                string strWarningRfi;

                DMRepoDAL dal = new DMRepoDAL();
                // The service call runs on the calling thread; only the result handling below
                // touches the dropdown.
                var RFIStatusList = dal.GetMandatoryFieldsForRFI(ConfigurationHandler.userName, ConfigurationHandler.password, out resultRFIDetails, out strWarningRfi, out errMsgRFIDetails);

                // Both branches apply the same checks. When the caller is not on the control's
                // thread, the block runs through Dispatcher.Invoke, because cbstatusList may only
                // be set from its owner thread.
                if (this.Dispatcher.CheckAccess())
                {
                    // Any result text other than exactly 'success' stops here with an error box
                    // showing the server's error text, and the status dropdown is not filled.
                    if (resultRFIDetails != "success")
                    {
                        ErrorBox.Show("SylaRo ECM", "Some problem occurred while fetching RFI Details. Please, try again.", errMsgRFIDetails, System.Drawing.SystemIcons.Error);

                        return;
                    }

                    if (RFIStatusList == null)
                    {
                        System.Windows.MessageBox.Show("Some problem occurred while fetching RFI Status. Please, try again.");
                        return;
                    }
                    else
                    {
                        // The extra 'all' entry uses SELECTED_ALL_STATUSCODE as both code and
                        // class code and SELECTED_ALL as its description. FilterComboList
                        // recognises it by that description and class code.
                        IssueStatus _objstat = new IssueStatus();

                        _objstat.IssueStatusCode = ConfigurationHandler.SELECTED_ALL_STATUSCODE;
                        _objstat.IssueStatusClassCode = ConfigurationHandler.SELECTED_ALL_STATUSCODE;
                        _objstat.IssueStatusDesc = ConfigurationHandler.SELECTED_ALL;

                        // Inserted at index 0 so it is the first choice in the dropdown.
                        RFIStatusList.Insert(0, _objstat);

                        this.cbstatusList.ItemsSource = RFIStatusList;               
                    }
                    return;
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        if (resultRFIDetails != "success")
                        {
                            ErrorBox.Show("SylaRo ECM", "Some problem occurred while fetching RFI Details. Please, try again.", errMsgRFIDetails, System.Drawing.SystemIcons.Error);

                            // This return leaves only the lambda; the method then ends, since
                            // nothing follows the Invoke.
                            return;
                        }

                        if (RFIStatusList == null)
                        {
                            System.Windows.MessageBox.Show("Some problem occurred while fetching RFI Status. Please, try again.");
                            return;
                        }
                        else
                        {
                            IssueStatus _objstat = new IssueStatus();

                            _objstat.IssueStatusCode = ConfigurationHandler.SELECTED_ALL_STATUSCODE;
                            _objstat.IssueStatusClassCode = ConfigurationHandler.SELECTED_ALL_STATUSCODE;
                            _objstat.IssueStatusDesc = ConfigurationHandler.SELECTED_ALL;

                            RFIStatusList.Insert(0, _objstat);

                            this.cbstatusList.ItemsSource = RFIStatusList;
                        }
                        return;
                    });
                }
            }
            catch (Exception e)
            {
                // Closes the progress window on failure so it is not left open.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                });

                Log.WriteLog("RFILogsWPFUserControl", "LoadRFIMandatoryFields", e.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To Fetch all the unique responsibilities from the RFI Info Details and Load into the dropdown
        /// </summary>
        public void LoadResponsibilityFromData()
        {
            // Builds the responsibility choices from the fetched RFIs, so the dropdown offers only
            // names that occur in the data.
            List<IssueResponsibility> _lstRFIResp = new List<IssueResponsibility>();

            try
            {
                bool _bAlreadyExists = false;

                if (_lstRFIInfoItems != null && _lstRFIInfoItems.Count > 0)
                {
                    foreach (var item in _lstRFIInfoItems)
                    {
                        // RFIs with an empty contact name are not offered as a choice.
                        if (!string.IsNullOrEmpty(item.RFIResp.IssueRespContactName))
                        {
                            if (_lstRFIResp != null && _lstRFIResp.Count > 0)
                            {
                                // A responsibility counts as already listed when both its name and
                                // code equal an entry added earlier.
                                _bAlreadyExists = _lstRFIResp.Any(x => x.IssueRespContactName == item.RFIResp.IssueRespContactName && x.IssueRespContactCode == item.RFIResp.IssueRespContactCode);
                            }

                            if (!_bAlreadyExists)
                            {
                                _lstRFIResp.Add(item.RFIResp);
                            }
                        }
                    }
                }

                // The 'all' entry is added only when at least one real responsibility exists.
                if (_lstRFIResp != null && _lstRFIResp.Count > 0)
                {
                    IssueResponsibility _obj = new IssueResponsibility();

                    _obj.IssueRespContactCode = ConfigurationHandler.SELECTED_ALL_RESPCODE;
                    _obj.IssueRespContactName = ConfigurationHandler.SELECTED_ALL;

                    _lstRFIResp.Insert(0, _obj);
                }

                // The dropdown is set only when there are entries; otherwise it keeps its earlier
                // items.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (_lstRFIResp != null && _lstRFIResp.Count > 0)
                    {
                        this.cbRespList.ItemsSource = _lstRFIResp;
                    }
                });

                // This is the success-path close of the progress window and the last step of the
                // load worker.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                });
            }
            catch (Exception e)
            {
                // Closes the progress window when building the list fails.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    m_formProgressBar.Close();
                });

                Log.WriteLog("RFILogsWPFUserControl", "LoadResponsibilityFromData", e.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To Search the RFI list as per the value entered in the search box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbxSearch_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                List<RFIListItems> _lstRFIFilers_SearchBox = new List<RFIListItems>();

                // Only the Return key runs a search. Other keys do nothing, so typing alone does
                // not change the panel.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The panel is cleared before searching, and each branch below fills it
                        // again.
                        stkPnlRFIList.Children.Clear();
                    });

                    if (!string.IsNullOrEmpty(txtbxSearch.Text.ToLower()))
                    {
                        // The search runs over the dropdown-filtered list when it holds items, so
                        // search and filters stack. Otherwise it runs over the full list.
                        if (_lstRFIFilters != null && _lstRFIFilters.Count > 0)
                        {
                            foreach (var item in _lstRFIFilters)
                            {
                                // Case-insensitive substring match on title, id, responsibility
                                // name, status description, due date, question and answer. For
                                // example, 'open' matches a status 'Open' or a title 'Reopen
                                // door'. An RFI is added once even when several fields match.
                                if (item.pmItem.RFITitle.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.pmItem.Descid.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.RFIResp.IssueRespContactName.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.RFIStatus.IssueStatusDesc.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.dueDate.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.Question.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.Answer.ToLower().Contains(txtbxSearch.Text.ToLower()))
                                {
                                    _lstRFIFilers_SearchBox.Add(item);
                                }
                            }
                        }
                        else
                        {
                            if (_lstRFIInfoItems != null && _lstRFIInfoItems.Count > 0)
                            {
                                foreach (var item in _lstRFIInfoItems)
                                {
                                    if (item.pmItem.RFITitle.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.pmItem.Descid.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.RFIResp.IssueRespContactName.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.RFIStatus.IssueStatusDesc.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.dueDate.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.Question.ToLower().Contains(txtbxSearch.Text.ToLower()) || item.Answer.ToLower().Contains(txtbxSearch.Text.ToLower()))
                                    {
                                        _lstRFIFilers_SearchBox.Add(item);
                                    }
                                }
                            }
                        }

                        if (_lstRFIFilers_SearchBox != null && _lstRFIFilers_SearchBox.Count > 0)
                        {
                            LoadRFILogsPanel(_lstRFIFilers_SearchBox);
                        }
                        else
                        {
                            // The message tells an empty search result apart from having no RFIs
                            // at all.
                            if (_lstRFIInfoItems != null && _lstRFIInfoItems.Count > 0)
                            {
                                LoadFilterLogsPanel("No RFIs Found for these Filters.");
                            }
                            else
                            {
                                LoadFilterLogsPanel("No RFIs exists.");
                            }
                        }
                    }
                    else
                    {
                        // Empty search text restores the filtered list, or the full list when no
                        // filter has produced items.
                        if (_lstRFIFilters != null && _lstRFIFilters.Count > 0)
                        {
                            LoadRFILogsPanel(_lstRFIFilters);
                        }
                        else
                        {
                            if (_lstRFIInfoItems != null && _lstRFIInfoItems.Count > 0)
                            {
                                LoadRFILogsPanel(_lstRFIInfoItems);
                            }
                            else
                            {
                                LoadFilterLogsPanel("No RFIs exists.");
                            }
                        }
                    }
                }
            }
            catch (Exception ez)
            {
                Log.WriteLog("RFILogsWPFUserControl", "txtbxSearch_KeyUp", ez.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To Load a message in the panel
        /// </summary>
        public void LoadFilterLogsPanel(string value)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Replaces everything in the panel with one centred, wrapping text line.
                    // Callers use it for empty results and for messages returned by the server.
                    this.stkPnlRFIList.Children.Clear();

                    TextBlock textblock = new TextBlock();

                    textblock.Text = value;
                    textblock.FontSize = 16;
                    textblock.Margin = new System.Windows.Thickness(5);
                    textblock.TextWrapping = System.Windows.TextWrapping.WrapWithOverflow;
                    textblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    textblock.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                    this.stkPnlRFIList.Children.Add(textblock);
                });
            }
            catch(Exception e)
            {
                Log.WriteLog("RFILogsWPFUserControl", "LoadFilterLogsPanel", e.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// To Filter the Rfi List as per the filter criteria which is selected
        /// </summary>
        public void FilterComboList()
        {
            // Starts from a new list on each call so earlier results don't carry over; the two
            // 'all' flags are reset below for the same reason.
            _lstRFIFilters = new List<RFIListItems>();

            try
            {
                bool _bStatusSelected = false;
                bool _bRespSelected = false;
                _bRespAll = false;
                _bStatusAll = false;

                // A dropdown counts as selected once its item is non-null. Its 'all' entry is
                // recognised only when both the description and the code equal the configured
                // values.
                if (this.selectedStatus != null)
                {
                    _strSelectedStatus = this.selectedStatus.IssueStatusDesc;
                    _strSelectedStatusCode = this.selectedStatus.IssueStatusClassCode;
                    _bStatusSelected = true;

                    if (_strSelectedStatus == ConfigurationHandler.SELECTED_ALL && _strSelectedStatusCode == ConfigurationHandler.SELECTED_ALL_STATUSCODE)
                    {
                        _bStatusAll = true;
                    }
                }

                if (this.selectedResp != null)
                {
                    _strSelectedResp = this.selectedResp.IssueRespContactName;
                    _strSelectedRespCode = this.selectedResp.IssueRespContactCode;
                    _bRespSelected = true;

                    if (_strSelectedResp == ConfigurationHandler.SELECTED_ALL && _strSelectedRespCode == ConfigurationHandler.SELECTED_ALL_RESPCODE)
                    {
                        _bRespAll = true;
                    }
                }

                // Both picked gives All, and one picked gives that one. With neither picked,
                // _selectedCase keeps its value from the previous call.
                if (_bStatusSelected && _bRespSelected)
                {
                    _selectedCase = SelectedFilters.All;
                }
                else if(_bStatusSelected)
                {
                    _selectedCase = SelectedFilters.Status;
                }
                else if(_bRespSelected)
                {
                    _selectedCase = SelectedFilters.Resp;
                }

                switch (_selectedCase)
                {
                    case SelectedFilters.All:

                        // Example: status 'Open' with responsibility 'all' sets only _bRespAll, so
                        // the branch further down keeps every RFI whose status description is
                        // 'open' in any letter case.
                        if (_bStatusAll && _bRespAll)
                        {
                            // This assigns the full list itself, so _lstRFIFilters and
                            // _lstRFIInfoItems then refer to the same list object.
                            _lstRFIFilters = _lstRFIInfoItems;
                        }
                        else if (_bStatusAll)
                        {
                            foreach (var item in _lstRFIInfoItems)
                            {
                                // Matching compares the displayed names case-insensitively, not
                                // the codes.
                                if (item.RFIResp.IssueRespContactName.ToLower() == _strSelectedResp.ToLower())
                                {
                                    _lstRFIFilters.Add(item);
                                }
                            }
                        }
                        else if (_bRespAll)
                        {
                            foreach (var item in _lstRFIInfoItems)
                            {
                                if (item.RFIStatus.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower())
                                {
                                    _lstRFIFilters.Add(item);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in _lstRFIInfoItems)
                            {
                                if (item.RFIStatus.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower() && item.RFIResp.IssueRespContactName.ToLower() == _strSelectedResp.ToLower())
                                {
                                    _lstRFIFilters.Add(item);
                                }
                            }
                        }
                        break;

                    case SelectedFilters.Resp:
                        if (_bRespAll)
                        {
                            _lstRFIFilters = _lstRFIInfoItems;
                        }
                        else
                        {
                            foreach (var item in _lstRFIInfoItems)
                            {
                                if (item.RFIResp.IssueRespContactName.ToLower() == _strSelectedResp.ToLower())
                                {
                                    _lstRFIFilters.Add(item);
                                }
                            }
                        }
                        break;

                    case SelectedFilters.Status:

                        if (_bStatusAll)
                        {
                            _lstRFIFilters = _lstRFIInfoItems;
                        }
                        else
                        {
                            foreach (var item in _lstRFIInfoItems)
                            {
                                if (item.RFIStatus.IssueStatusDesc.ToLower() == _strSelectedStatus.ToLower())
                                {
                                    _lstRFIFilters.Add(item);
                                }
                            }
                        }
                        break;
                }

                // With no matches and a non-empty full list, a message is shown; with an empty
                // full list, the panel is left unchanged.
                if (_lstRFIFilters != null && _lstRFIFilters.Count > 0)
                {
                    LoadRFILogsPanel(_lstRFIFilters);
                }
                else
                {
                    if (_lstRFIInfoItems != null && _lstRFIInfoItems.Count > 0)
                    {
                        LoadFilterLogsPanel("No RFIs Found for these Filters.");
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteLog("RFILogsWPFUserControl", "FilterComboList", e.Message, LogType.ERROR);
            }
        }
        #endregion
    }
}
