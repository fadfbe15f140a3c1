/*
 * Saves the current Navisworks view as a viewpoint in a folder of the active document, then
 * creates an Issue or RFI on the server for it and attaches a snapshot of the view. One of two
 * constructors fixes the kind of item and its fields. createandCheckFolder runs a background
 * worker that makes sure the folder exists, saves the viewpoint under a unique name and writes a
 * PNG snapshot, converted to PDF when possible. Its completion handler calls CreateIssueOrRFI,
 * whose worker creates the item, uploads the snapshot and deletes the temporary files; that
 * worker's completion handler then renames the viewpoint after the new item. The steps share state
 * through fields such as SavePts, Folder, _strUniqueViewpointName and the snapshot flags and
 * paths, and failure paths can close the windows, offer a retry and write a failure record
 * locally.
 */
using Autodesk.Navisworks.Api;

using UtilityClass;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Forms;

using System.Windows.Threading;
using Autodesk.Navisworks.Api.ComApi;
using System.Runtime.InteropServices;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.DocumentParts;

using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Navisworks.Api.Plugins;
using Autodesk.Navisworks.Api.Interop;
using System.Collections.Specialized;


using org.apache.pdfbox.pdmodel;
using org.apache.pdfbox.pdmodel.common;
using org.apache.pdfbox.pdmodel.graphics.image;
using org.apache.pdfbox.pdmodel.font;
using java.awt.image;
using SylaRoPmItemType = UtilityClass.PMItem.SylaRoPmItemType;


namespace FenriZo
{
    public class CreateIssueAndViewpoint
    {
        //--------------------Issue Variables ----------//
        Project _selectedProject;
        /// <summary>
        /// Holds the Issue description or, from the RFI constructor, the question. Both create
        /// calls and every local success or failure record use it.
        /// </summary>
        string _strDescription;
        /// <summary>
        /// Title or subject of the item. Both create workers do nothing unless it is non-empty, and
        /// it becomes part of the renamed viewpoint's name and of the uploaded attachment's file
        /// name.
        /// </summary>
        string _strTitle;
        /// <summary>
        /// These four Issue fields are set only by the Issue constructor and read only on Issue
        /// branches; on the RFI path they keep their default values.
        /// </summary>
        IssueResponsibility _IssueResponsibility;
        IssueSeverity _IssueSeverity;
        IssueStatus _IssueStatus;
        IssueType _IssueType;
        /// <summary>
        /// One instance serves the whole flow, because the create workers block on its
        /// mreForUploadDoc event and then read the outcome from its result fields. The event and
        /// the fields must come from the same instance that ran the call.
        /// </summary>
        DMRepoDAL dal = new DMRepoDAL();
        /// <summary>
        /// Set by SaveViewpointinFolder to the document's saved viewpoints. The rename and delete
        /// steps read it and depend on that step having run first.
        /// </summary>
        DocumentSavedViewpoints SavePts = null;
        /// <summary>
        /// The group item whose display name matches the configured folder name for the current
        /// kind. The new viewpoint is moved into it, and the rename and delete steps remove their
        /// viewpoint from it.
        /// </summary>
        GroupItem Folder = null;
        /// <summary>
        /// Writes the item's details to a local record, flagged with
        /// ConfigurationHandler.FLOW_SUCCESS or FLOW_FAILURE depending on how the flow ended.
        /// </summary>
        LocalDataXml localXml = new LocalDataXml();
        /// <summary>
        /// The display name the viewpoint was actually saved under, after any "(n)" suffix. The
        /// rename and delete steps find the viewpoint by this name, not by an object reference.
        /// </summary>
        string _strUniqueViewpointName = string.Empty;
        //-------------------RFI Variables-------------//
        IssueResponsibility _RFIResponsibility;
        /// <summary>
        /// The RFI fields below are set only by the RFI constructor and read only on RFI branches.
        /// </summary>
        IssueStatus _RFIStatus;
        /// <summary>
        /// Passed as a DateTime to the RFI create call. For local records it is formatted as
        /// "dd-MMM-yy" with the invariant culture, so the month abbreviation stays English on every
        /// machine.
        /// </summary>
        DateTime _strDueDate;
        string _strAnswer;
                 
        /// <summary>
        /// Name given to a folder that worker_CreateFolder creates when none with the configured
        /// name is found.
        /// </summary>
        String _strfolderName;

        /// <summary>
        /// The progress window of the step now running. Each step replaces it with a new one, and
        /// the busy check on its BgWorker stops a second operation from starting while one is still
        /// running.
        /// </summary>
        ProgressBar _formProgressBar = null;


        /// <summary>
        /// Only one of these two windows is set, depending on which constructor was used; the other
        /// stays null.
        /// </summary>
        IssueAndViewpointDetailsWindow _objIssueAndViewpointDetailsWindow = null;
        RFIsAndViewpointDetailsWindow _RFIsAndViewpointDetailsWindow = null;
        /// <summary>
        /// Path returned by Path.GetTempFileName. The PNG snapshot is written to this path with
        /// ".png" appended, and the create workers delete both files after the upload.
        /// </summary>
        public string tempFileName = string.Empty;
        public string PNGtempFileName = string.Empty;
        /// <summary>
        /// Path of the PDF made from the PNG snapshot. It stays empty until
        /// ConvertPNGSnapshotOfViewpointToPDF gets as far as saving the PDF.
        /// </summary>
        private string _strViewpointSnapshotFilePath = string.Empty;
        /// <summary>
        /// Together with _bViewpointSnapshotSaved, this picks the attachment. Neither flag set
        /// means no upload. Saved but not converted uploads the PNG. Both set uploads the PDF.
        /// </summary>
        private bool _bPNGSnapshotConvertedtoPDF = false;
        private bool _bViewpointSnapshotSaved = false;
        // Set once the viewpoint is in its folder; the Issue or RFI is created only then.
        private bool _bViewpointCreated = false;
        // Set when the user picks Retry in a worker; its completion handler starts the step again.
        private bool _bRetryRequested = false;

        /// <summary>
        /// Chooses the Issue or RFI branch at every fork. A value other than these two matches no
        /// branch, so those steps do nothing.
        /// </summary>
        SylaRoPmItemType _SylaRoPmItemType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selectedProject"></param>
        /// <param name="description"></param>
        /// <param name="title"></param>
        /// <param name="folderName"></param>
        public CreateIssueAndViewpoint(Project selectedProject, string description, string title, string folderName, IssueAndViewpointDetailsWindow objIssueAndViewpointDetailsWindow, SylaRoPmItemType CmicpmItemType, IssueType selectedType, IssueSeverity selectedSeverity, IssueStatus selectedIssueStatus, IssueResponsibility selectedIssueResp)
        {
            // Issue constructor: the RFI fields keep their default values, and the Issue details
            // window is the one that later steps close.
            _selectedProject = selectedProject;
            _strDescription = description;
            _strTitle = title;
            _strfolderName = folderName;

            _objIssueAndViewpointDetailsWindow = objIssueAndViewpointDetailsWindow;

            _SylaRoPmItemType = CmicpmItemType;

            _IssueType = selectedType;
            _IssueSeverity = selectedSeverity;
            _IssueStatus = selectedIssueStatus;
            _IssueResponsibility = selectedIssueResp;
        }
        

        /// <summary>
        /// RFI constructor: the question and subject fill the same description and title fields as
        /// the Issue path, so the shared steps, the viewpoint naming and the upload file names read
        /// them without checking the kind.
        /// </summary>
        public CreateIssueAndViewpoint(Project selectedProject, string question, string subject, IssueStatus selectedRFIStatus, DateTime selDueDate, string Answer, IssueResponsibility selRFIResp, string folderName, RFIsAndViewpointDetailsWindow objRFIsAndViewpointDetailsWindow, SylaRoPmItemType CmicpmItemType)
        {
            _selectedProject = selectedProject;
            _strDescription = question;
            _strTitle = subject;
            _RFIStatus = selectedRFIStatus;
            _RFIResponsibility = selRFIResp;
            _strAnswer = Answer;
            _strDueDate = selDueDate;
            _strfolderName = folderName;

            _RFIsAndViewpointDetailsWindow = objRFIsAndViewpointDetailsWindow;

            _SylaRoPmItemType = CmicpmItemType;
            
        }

        #region Issue Folder Creation Steps

        /// <summary>
        /// Starts the first step. It creates a new progress window whose worker runs
        /// worker_CreateFolder and whose completion handler, worker_ViewpointCreationCompleted,
        /// moves on to CreateIssueOrRFI once the viewpoint exists.
        /// </summary>
        public void createandCheckFolder()
        {
            try
            {
                // Dispatcher.Invoke runs the delegate on the UI thread and blocks until it
                // finishes, because the progress window is a UI object. The return inside only
                // leaves the delegate.
                System.Windows.Application.Current.Dispatcher.Invoke(
                   delegate
                   {
                       // If the previous progress window's worker is still running, the user is
                       // told so and nothing new starts.
                       if (_formProgressBar != null && _formProgressBar.BgWorker != null)
                       {
                           if (_formProgressBar.BgWorker.IsBusy)
                           {
                               System.Windows.MessageBox.Show("Another operation already in Progress.", "Please Wait... ");
                               return;
                           }
                       }

                       // A new window and worker for each run, so handlers attached to an earlier
                       // worker never fire for this one.
                       _formProgressBar = new ProgressBar();
                       _formProgressBar.labelContent = "Creating Viewpoint";
                       _formProgressBar.BgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_CreateFolder);
                       _formProgressBar.Show();
                       _formProgressBar.BgWorker.RunWorkerAsync();
                       // The handler is attached after the start but still catches the event:
                       // RunWorkerCompleted is posted back to this UI thread, which stays busy in
                       // this delegate until it returns.
                       _formProgressBar.BgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(worker_ViewpointCreationCompleted);
                   }
               );
            }
            catch (Exception ex)
            {
                // Errors while starting the step are only logged; no window is shown and nothing
                // is retried.
                Log.WriteLog("CreateIssueAndViewpoint", "createandCheckIssueFolder", ex.Message, LogType.Local);
            }
        }

        /// <summary>
        /// Issue Folder implementation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_CreateFolder(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // Cleared first so the completion handler cannot create an item because of a
                // viewpoint saved on an earlier run.
                _bViewpointCreated = false;
                // This runs on the background worker thread, but the host's document and COM
                // state belong to the UI thread, so the folder and viewpoint work is done there.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        // Only the top level of saved items is searched, and only group items
                        // whose display name equals the configured folder name for the current
                        // kind count as a match.
                        bool checkForFolder = false;
                        Document doc_CurrentView = Autodesk.Navisworks.Api.Application.ActiveDocument;
                        InwOpFolderView fFolder = null;

                        foreach (SavedItem sItem in doc_CurrentView.SavedViewpoints.Value)
                        {
                            if (sItem.IsGroup)
                            {
                                if(_SylaRoPmItemType == SylaRoPmItemType.Issue)
                                {
                                    if (sItem.DisplayName == ConfigurationHandler.ISSUE_FOLDER_NAME)
                                    {
                                        checkForFolder = true;
                                    }
                                }
                                else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                                {
                                    if (sItem.DisplayName == ConfigurationHandler.RFI_FOLDER_NAME)
                                    {
                                        checkForFolder = true;
                                    }
                                }
                            }
                        }

                        // No matching folder, so one is made through the COM bridge. The lookup in
                        // SaveViewpointinFolder goes by the configured name, so _strfolderName
                        // must equal that name for the new folder to be found.
                        if (!checkForFolder)
                        {
                            InwOpState10 oState = ComApiBridge.State;
                            //Create a folder (also known as a group item)
                            dynamic f = oState.ObjectFactory(nwEObjectType.eObjectType_nwOpFolderView);
                            fFolder = f as InwOpFolderView;
                            // add the group to Saved views
                            f.Name = _strfolderName;
                            // The new folder is added at the top level of the saved views, where
                            // the search above and in SaveViewpointinFolder looks.
                            oState.SavedViews().Add(f);
                        }


                        // Runs inside this UI-thread delegate, so saving the viewpoint, the
                        // snapshot and the PDF conversion all run on the UI thread while the
                        // worker thread waits in Invoke.
                        SaveViewpointinFolder();
                    }
                );
            }
            catch (Exception ex)
            {
                // The progress window is closed on the UI thread before the dialog appears, so it
                // does not stay on screen behind the question.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        _formProgressBar.Close();
                    }
                );

                MessageBoxButtons buttons = MessageBoxButtons.AbortRetryIgnore;
                // Abort closes the details window. Retry only sets a flag that the completion
                // handler acts on. Ignore returns at once and writes no failure record.
                DialogResult result = System.Windows.Forms.MessageBox.Show("An error occured. Do you want to retry?", "SylaRo", buttons);

                if (result == DialogResult.Abort)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        delegate
                        {
                            if (_objIssueAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.Issue)
                            {
                                _objIssueAndViewpointDetailsWindow.Close();
                            }
                            if (_RFIsAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.RFI)
                            {
                                _RFIsAndViewpointDetailsWindow.Close();
                            }
                        }
                    );
                }
                else if (result == DialogResult.Retry)
                {
                    // This worker is still busy; its completion handler starts the retry.
                    _bRetryRequested = true;
                }
                else if (result == DialogResult.Ignore)
                {
                    return;
                }


                // Reached after Abort, Retry or any other answer except Ignore. The failure is
                // recorded locally with the fields of the current kind.
                if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                {
                    localXml.addUserDetails(_selectedProject, _strDescription, _strTitle, ConfigurationHandler.FLOW_FAILURE, _IssueType, _IssueStatus, _IssueSeverity, _IssueResponsibility);
                }
                else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                {
                    localXml.addUserDetailsForRFI(_selectedProject, _strDescription, _strTitle, _RFIStatus, _RFIResponsibility, _strDueDate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture), _strAnswer, ConfigurationHandler.FLOW_FAILURE);
                }
                Log.WriteLog("CreateIssueAndViewpoint", "worker_CreateFolder", ex.Message, LogType.Local);
            }
        }

        #endregion Issue Folder Creation Steps

        /// <summary>
        /// Finds the folder for the current kind, saves a copy of the current view into it under a
        /// unique name, and sets _bViewpointCreated. It then takes a snapshot and tries to convert
        /// it to PDF, and offers a retry if any of this throws.
        /// </summary>
        public void SaveViewpointinFolder()
        {
            try
            {
                Document doc_CurrentView = Autodesk.Navisworks.Api.Application.ActiveDocument;
                // Kept in a field because the rename and delete steps later work on the same
                // collection.
                SavePts = doc_CurrentView.SavedViewpoints;

                SavedViewpoint newViewpoint = null;
                // Stops at the first top-level item with the configured name. If none matches,
                // Folder keeps its previous value.
                foreach (SavedItem item in SavePts.Value)
                {
                    if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                    {
                        if (item.DisplayName == ConfigurationHandler.ISSUE_FOLDER_NAME)
                        {
                            Folder = item as GroupItem;
                            break;
                        }
                    }
                    else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                    {
                        if (item.DisplayName == ConfigurationHandler.RFI_FOLDER_NAME)
                        {
                            Folder = item as GroupItem;
                            break;
                        }
                    }
                }

                // Without a folder nothing is saved and _bViewpointCreated stays false, so the
                // completion handler starts no Issue or RFI.
                if (Folder != null)
                {
                    try
                    {
                        SavedViewpoint vp = null;
                        // A new saved viewpoint is built from the document's current view. The
                        // configured display name set next is only the starting point for the
                        // unique name.
                        vp = new SavedViewpoint(doc_CurrentView.CurrentViewpoint.ToViewpoint());
                        if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                        {
                            vp.DisplayName = ConfigurationHandler.NEW_VIEWPOINT_CREATED_DISPLAY_NAME;
                        }
                        else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                        {
                            vp.DisplayName = ConfigurationHandler.NEW_VIEWPOINT_CREATED_DISPLAY_NAME_RFI;
                        }
                        // Check if there is any vp with same name if yes we will change name and then save it in navisworks
                        if (vp != null)
                        {
                            // CreateUniqueViewpointName changes the name of vp itself and returns
                            // the same object.
                            newViewpoint = CreateUniqueViewpointName(vp, doc_CurrentView);
                        }

                        if (newViewpoint != null)
                        {
                            // This exact name is the key the rename and delete steps use to find
                            // the viewpoint again.
                            _strUniqueViewpointName = newViewpoint.DisplayName;
                            vp = newViewpoint;
                        }

                        // Add viewpoint to folder
                        if (vp != null)
                        {
                            // AddCopy appends at the end of the root, so Move takes the root's
                            // last item, index Count - 1, to the end of the folder. For example,
                            // with three root items the new one sits at index 3 and goes to
                            // position Folder.Children.Count.
                            SavePts.AddCopy(vp);
                            SavePts.Move((GroupItem)SavePts.RootItem, SavePts.Value.Count - 1, Folder, Folder.Children.Count);
                            // Set only once the viewpoint is inside the folder, which is the
                            // condition worker_ViewpointCreationCompleted checks before creating
                            // the Issue or RFI.
                            _bViewpointCreated = true;

                            System.Windows.Application.Current.Dispatcher.Invoke(
                                delegate
                                {
                                    _formProgressBar.Close();
                                }
                            );

                            if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                            {
                                ErrorBox.ShowError("SylaRo: Add Issue", "Viewpoint was created. We are now creating SylaRo Issue", SystemIcons.Error);
                            }
                            else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                            {
                                ErrorBox.ShowError("SylaRo: Add RFI", "Viewpoint was created. We are now creating SylaRo RFI", SystemIcons.Error);
                            }

                        }
                        // Snapshot of the current view. This runs even when no viewpoint was
                        // added, and its result is kept in _bViewpointSnapshotSaved.
                        bool bHasSnapshotSaved = ViewpointImage(vp);

                        if (bHasSnapshotSaved)
                        {
                            // The outcome is kept in _bPNGSnapshotConvertedtoPDF, which the create
                            // workers read to choose between uploading the PDF and the PNG.
                            bool bDownloadedPNGSnapshotConvertedToPDF = ConvertPNGSnapshotOfViewpointToPDF();
                        }
                        else
                        {
                            ErrorBox.ShowError("SylaRo", "Viewpoint attachment could not be saved.", SystemIcons.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The progress window is only paused, not closed, so a retry can resume
                        // it.
                        System.Windows.Application.Current.Dispatcher.Invoke(
                            delegate
                            {
                                _formProgressBar.suspendProgress();
                            });

                        MessageBoxButtons buttons = MessageBoxButtons.AbortRetryIgnore;
                        DialogResult result = System.Windows.Forms.MessageBox.Show("An error occured. Do you want to retry?", "SylaRo", buttons);

                        // Abort and Ignore both clear _bViewpointCreated, so no item is created
                        // afterwards, and both close the progress window. Abort also closes the
                        // details window.
                        if (result == DialogResult.Abort)
                        {
                            _bViewpointCreated = false;
                            System.Windows.Application.Current.Dispatcher.Invoke(
                                delegate
                                {
                                    _formProgressBar.Close();
                                    if (_objIssueAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.Issue)
                                    {
                                        _objIssueAndViewpointDetailsWindow.Close();
                                    }
                                    if (_RFIsAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.RFI)
                                    {
                                        _RFIsAndViewpointDetailsWindow.Close();
                                    }
                                });
                        }
                        else if (result == DialogResult.Retry)
                        {
                            // Retry resumes the progress window and runs the whole method again on
                            // this thread. When that call returns, the failure record below is
                            // still written.
                            System.Windows.Application.Current.Dispatcher.Invoke(
                                delegate
                                {
                                    _formProgressBar.resumeProgress();
                                });
                            SaveViewpointinFolder();
                        }
                        else if (result == DialogResult.Ignore)
                        {
                            _bViewpointCreated = false;
                            System.Windows.Application.Current.Dispatcher.Invoke(
                                delegate
                                {
                                    _formProgressBar.Close();
                                });
                            return;
                        }

                        // Written after Abort or Retry; Ignore has already returned.
                        if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                        {
                            localXml.addUserDetails(_selectedProject, _strDescription, _strTitle, ConfigurationHandler.FLOW_FAILURE, _IssueType, _IssueStatus, _IssueSeverity, _IssueResponsibility);
                        }
                        else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                        {
                            localXml.addUserDetailsForRFI(_selectedProject, _strDescription, _strTitle, _RFIStatus, _RFIResponsibility, _strDueDate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture), _strAnswer, ConfigurationHandler.FLOW_FAILURE);
                        }
                        Log.WriteLog("CreateIssueAndViewpoint", "SaveViewpointinFolder(Inner Loop)", ex.Message, LogType.Local);
                      }
                }
            }
            catch (Exception ex)
            {
                // An error outside the inner try, such as in the folder lookup, is only logged.
                Log.WriteLog("CreateIssueAndViewpoint", "SaveViewpointinFolder", ex.Message, LogType.Local);
            }
        }


        /// <summary>
        /// Adds a "(n)" suffix until no saved viewpoint has the same display name. It compares
        /// top-level viewpoints and the viewpoints directly inside top-level folders. Example: "V"
        /// and "V(1)" exist and the input is "V". The first scan finds "V" and renames the input to
        /// "V(1)". The next scan finds "V(1)" and renames it to "V(2)". The last scan finds no
        /// match, so "V(2)" is returned.
        /// </summary>
        public SavedViewpoint CreateUniqueViewpointName(SavedViewpoint newViewpoint, Document activeDocument)
        {
            try
            {
                // The counter keeps rising across rescans, and each new name is the configured
                // base name plus the counter, not the input's current name plus another suffix.
                int i = 0;
                DocumentSavedViewpoints oRootViewPoint = activeDocument.SavedViewpoints;
                bool bNameChanged = true;
                // Loops until one full scan finds no clash. Each clash renames the viewpoint and
                // starts the scan again from the first item.
                while (bNameChanged)
                {
                    bNameChanged = false;
                    foreach (SavedItem item in oRootViewPoint.Value)
                    {
                        if (item.IsGroup)
                        {
                            // Only the viewpoints of a group are compared; a nested folder is
                            // passed over.
                            foreach (SavedViewpoint child in (item as GroupItem).Children.OfType<SavedViewpoint>())
                            {
                                if (child.DisplayName == newViewpoint.DisplayName)
                                {
                                    i++;
                                    if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                                    {
                                        // The suffix always goes on the configured base name for
                                        // the current kind, so the result looks like base name
                                        // plus "(i)".
                                        newViewpoint.DisplayName = ConfigurationHandler.NEW_VIEWPOINT_CREATED_DISPLAY_NAME + "(" + i + ")";
                                    }
                                    else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                                    {
                                        newViewpoint.DisplayName = ConfigurationHandler.NEW_VIEWPOINT_CREATED_DISPLAY_NAME_RFI + "(" + i + ")";
                                    }

                                    bNameChanged = true;
                                    // Leaves this folder as soon as the name changes; the check
                                    // below then restarts the outer scan.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (item.DisplayName == newViewpoint.DisplayName)
                            {
                                i++;
                                if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                                {
                                    newViewpoint.DisplayName = ConfigurationHandler.NEW_VIEWPOINT_CREATED_DISPLAY_NAME + "(" + i + ")";
                                }
                                else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                                {
                                    newViewpoint.DisplayName = ConfigurationHandler.NEW_VIEWPOINT_CREATED_DISPLAY_NAME_RFI + "(" + i + ")";
                                }

                                bNameChanged = true;
                            }
                        }

                        // Start the scan again with the new name
                        if (bNameChanged)
                        {
                            // The new name has to be checked against every item, including those
                            // already passed, so the scan starts again from the first item.
                            break;
                        }
                    }
                }
                return newViewpoint;
            }
            catch (Exception ex)
            {
                Log.WriteLog("CreateIssueAndViewpoint", "CreateUniqueViewpointName", ex.Message, LogType.Local);
                // On an error the viewpoint comes back with whatever name it had reached, which
                // may still clash with an existing one.
                return newViewpoint;
            }
        }


        #region Create Issue or RFI
        /// <summary>
        /// Starts the second step with the same busy guard as createandCheckFolder. The current
        /// kind picks the worker that creates the item and the completion handler that renames the
        /// viewpoint afterwards.
        /// </summary>
        public void CreateIssueOrRFI()
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                        delegate
                        {
                            if (_formProgressBar != null && _formProgressBar.BgWorker != null)
                            {
                                if (_formProgressBar.BgWorker.IsBusy)
                                {
                                    System.Windows.MessageBox.Show("Another operation already in Progress.", "Please Wait... ");
                                    return;
                                }
                            }

                            // A new progress window, so the handlers from the folder step's worker
                            // are not attached to this one.
                            _formProgressBar = new ProgressBar();
                            if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                            {
                                _formProgressBar.labelContent = "Creating Issue in SylaRo";
                                _formProgressBar.BgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_CreateIssue);
                                // The completion handler is attached before the worker starts, so
                                // it is in place whenever the work ends.
                                _formProgressBar.BgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(worker_ChangeViewpointName);
                            }
                            else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                            {
                                _formProgressBar.labelContent = "Creating RFI in SylaRo";
                                _formProgressBar.BgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_CreateRFI);
                                _formProgressBar.BgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(worker_ChangeViewpointNameRFI);

                            }


                            _formProgressBar.Show();
                            _formProgressBar.BgWorker.RunWorkerAsync();

                        });
            }
            catch (Exception ex)
            {
                // Errors while starting this step are only logged.
                Log.WriteLog("CreateIssueAndViewpoint", "createandCheckIssueFolder", ex.Message, LogType.Local);
            }
        }



        /// <summary>
        /// Worker Code for creating ISSUE in ECM SYSTEM
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_CreateIssue(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Made before the try so the catch can still return it; in that case SuccessFlag keeps
            // its default value.
            PMItem sylaroPMItem = new PMItem(_SylaRoPmItemType);
            try
            {
                string result = "";
                string errType = "";
                string errmsg = "";

                // With no project or an empty title nothing is created, and e.Result stays null
                // for the completion handler.
                if (_selectedProject != null && !string.IsNullOrEmpty(_strTitle))
                {
                    dal.mreForUploadDoc.Reset();

                    // The create call runs on its own thread while this worker blocks on
                    // mreForUploadDoc. The outcome is then read back from the dal fields, not from
                    // the locals the lambda passes as out arguments, so the Reset just above must
                    // come before Start or a signal left over from an earlier call would release
                    // WaitOne at once.
                    Thread threadForAsync = new Thread(() => dal.createOnlyIssuesV2(ConfigurationHandler.userName, ConfigurationHandler.password,
                                                                        _selectedProject.ID, _strTitle, _strDescription,
                                                                        _IssueStatus.IssueStatusCode,
                                                                        _IssueSeverity.IssueSeverityCode,
                                                                        _IssueType.IssueTypeCode,
                                                                        _IssueResponsibility.IssueRespContactCode,
                                                                        _IssueResponsibility.IssueRespPartnName,
                                                                        _IssueResponsibility.IssueRespAbbrevPartnCode,
                                                                        out result, out errType, out errmsg));
                    threadForAsync.Start();
                    // Waits with no timeout until the create call signals the event.
                    dal.mreForUploadDoc.WaitOne();

                    result = dal.resultForUploadDoc;
                    errType = dal.errTypeForUploadDoc;
                    errmsg = dal.errMsgUploadDoc;

                    // These ids name the attachment file and the renamed viewpoint, and the
                    // Issue's UUID is also sent with the upload.
                    sylaroPMItem.TempPMObjId = dal.tempPMObjId;
                    sylaroPMItem.ObjCount = dal.pmObjCount;
                    sylaroPMItem.Descid = dal.descid;
                    sylaroPMItem.IssueUniqueIdentifier = dal.issueUUID;

                    if (result == "success")
                    {
                        string responseFromUploadingAttachment = string.Empty;
                        string filename = string.Empty;
                        // Asks for the project's default folder for Issues. This call writes new
                        // values into result, errType and errmsg; an empty folder id stops the
                        // upload below.
                        string defaultFolderID = dal.GetProjectDefaultFolder(ConfigurationHandler.userName, ConfigurationHandler.password,
                                                                            _selectedProject.ID.ToString(), ConfigurationHandler.ISSUE_OBJECT_CODE,
                                                                            out result, out errType, out errmsg);
                        if (result != "success")
                        {
                            ErrorBox.Show("SylaRo ECM", result, errmsg, SystemIcons.Error);
                        }

                        string latestFilePath = string.Empty;

                        // && binds tighter than ||, so this reads as "no snapshot and no PDF" or
                        // "no default folder". Example: snapshot saved, PDF made, folder id empty:
                        // the left side is false, the right side is true, so nothing is uploaded.
                        if (_bPNGSnapshotConvertedtoPDF == false && _bViewpointSnapshotSaved == false || string.IsNullOrEmpty(defaultFolderID))
                        {
                            ErrorBox.ShowError("SylaRo", "Viewpoint Image as attachment can not be uploaded to SylaRo", SystemIcons.Error);
                        }
                        else
                        {
                            // PNG fallback, used when the snapshot exists but the PDF conversion
                            // did not succeed.
                            if (_bPNGSnapshotConvertedtoPDF == false && _bViewpointSnapshotSaved == true)
                            {
                                ErrorBox.ShowError("SylaRo", "Viewpoint is uploaded in .png format to SylaRo", SystemIcons.Error);
                                // The file name joins the item id, the title and the object id.
                                // For example, Descid "12", title "Wall" and TempPMObjId "345"
                                // give "12-Wall[345].png".
                                filename = sylaroPMItem.Descid + "-" + _strTitle + "[" + sylaroPMItem.TempPMObjId + "].png";
                                if (!string.IsNullOrEmpty(PNGtempFileName))
                                {
                                    // Uploads a compressed copy made by CompressFile; that copy is
                                    // the file deleted first below.
                                    latestFilePath = dal.CompressFile(PNGtempFileName);
                                }
                            }
                            else if (_bPNGSnapshotConvertedtoPDF == true && _bViewpointSnapshotSaved == true)
                            {
                                filename = sylaroPMItem.Descid + "-" + _strTitle + "[" + sylaroPMItem.TempPMObjId + "].pdf";
                                if (!string.IsNullOrEmpty(_strViewpointSnapshotFilePath))
                                {
                                    latestFilePath = dal.CompressFile(_strViewpointSnapshotFilePath);
                                }
                            }
                            
                            // With no file name no upload happens, but the temporary files are
                            // still cleaned up below.
                            if (!string.IsNullOrEmpty(filename))
                            {
                                this.UploadFileToSelectedDocType(latestFilePath, ConfigurationHandler.userName, ConfigurationHandler.password, sylaroPMItem.TempPMObjId, ConfigurationHandler.ISSUE_OBJECT_CODE, _selectedProject.ID, filename, defaultFolderID, dal.issueUUID, out responseFromUploadingAttachment);
                            }

                            //Delete compressed file
                            try
                            {
                                File.Delete(latestFilePath);
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateIssue", exi.Message, LogType.Local);
                            }

                            try
                            {
                                if (File.Exists(_strViewpointSnapshotFilePath))
                                {
                                    File.Delete(_strViewpointSnapshotFilePath);
                                }
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateIssue", exi.Message, LogType.Local);
                            }

                            try
                            {
                                if (File.Exists(PNGtempFileName))
                                {
                                    File.Delete(PNGtempFileName);
                                }
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateIssue", exi.Message, LogType.Local);
                            }

                            try
                            {
                                // The empty file that Path.GetTempFileName created is deleted
                                // last; the PNG lived next to it under the same name plus ".png".
                                if (File.Exists(tempFileName))
                                {
                                    File.Delete(tempFileName);
                                }
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateIssue", exi.Message, LogType.Local);
                            }
                        }

                        // Success here means the Issue was created. Attachment problems only show
                        // messages and write logs, and never clear this flag.
                        sylaroPMItem.SuccessFlag = true;
                        System.Windows.Application.Current.Dispatcher.Invoke(
                            delegate
                            {
                                _formProgressBar.Close();
                            }
                        );
                        // worker_ChangeViewpointName reads this object to rename the viewpoint.
                        e.Result = sylaroPMItem;
                    }
                    else
                    {
                        // delete the already created viewpoint
                        sylaroPMItem.SuccessFlag = false;
                        // This runs on the worker thread, so DeleteViewpoint changes the document
                        // through the dispatcher.
                        DialogResult resultofUserResponse = System.Windows.Forms.MessageBox.Show("SylaRo Issue can not be created. " + errmsg + " \n\n Do you want to delete the created Viewpoint?", "SylaRo - Add Issue", System.Windows.Forms.MessageBoxButtons.YesNo);
                        // The dialog is shown from the worker thread. Only DeleteViewpoint, which
                        // changes the document, goes through the dispatcher.
                        if (resultofUserResponse == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Invoke with a lambda returns DeleteViewpoint's bool, so the worker
                            // learns whether the viewpoint was removed.
                            bool bIsViewpointDeleted = System.Windows.Application.Current.Dispatcher.Invoke(() => DeleteViewpoint());
                            if (bIsViewpointDeleted)
                            {
                                ErrorBox.ShowError("SylaRo - Add Issue", "Viewpoint Deleted Successfully", SystemIcons.Error);
                            }

                        }
                        // On this failure path the Issue details window is closed along with the
                        // progress window.
                        System.Windows.Application.Current.Dispatcher.Invoke(
                            delegate
                            {
                                _formProgressBar.Close();
                                if (_objIssueAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.Issue)
                                {
                                    _objIssueAndViewpointDetailsWindow.Close();
                                }
                            }
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        _formProgressBar.Close();
                    }
                );

                // Unlike the folder step, this dialog offers only Retry or Cancel.
                MessageBoxButtons buttons = MessageBoxButtons.RetryCancel;
                DialogResult result = System.Windows.Forms.MessageBox.Show("An error occured. Do you want to retry?", "SylaRo", buttons);

                // Cancel closes the details window and tells the user the viewpoint exists but the
                // Issue does not.
                if (result == DialogResult.Cancel)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        delegate
                        {
                            if (_objIssueAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.Issue)
                            {
                                _objIssueAndViewpointDetailsWindow.Close();
                                System.Windows.Forms.MessageBox.Show("View-Point 'Issue View' created but SylaRo-Issue could not be created.", "SylaRo", MessageBoxButtons.OK);
                            }
                        }
                    );
                }
                else if (result == DialogResult.Retry)
                {
                    // This worker is still busy; its completion handler starts the retry.
                    _bRetryRequested = true;
                }
                // Written whichever button was chosen.
                localXml.addUserDetails(_selectedProject, _strDescription, _strTitle, ConfigurationHandler.FLOW_FAILURE, _IssueType, _IssueStatus, _IssueSeverity, _IssueResponsibility);

                Log.WriteLog("CreateIssueAndViewpoint", "worker_CreateIssue", ex.Message, LogType.Local);
                // Returned with SuccessFlag unset, so the completion handler does not rename the
                // viewpoint.
                e.Result = sylaroPMItem;
            }

        }


        /// <summary>
        /// For ISSUE -- After Viewpoint Name Changed to ISSUE ID AND COMPLETE THE FLOW
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_ChangeViewpointName(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Raised through the context the worker was started from, which is the UI thread
            // inside CreateIssueOrRFI, so the document can be changed here.
            try
            {
                // Checked first and e.Result is ignored. By the time this handler runs, the old
                // worker is no longer busy, so the busy check in CreateIssueOrRFI lets the retry
                // through.
                if (_bRetryRequested)
                {
                    _bRetryRequested = false;
                    CreateIssueOrRFI();
                    return;
                }
                PMItem sylaroPMItem = (PMItem)e.Result;

                if (sylaroPMItem.SuccessFlag)
                {
                    // The details window closes only when the rename succeeds; if it fails, the
                    // window stays open.
                    if (renameViewPointWithCMiCPMItem((PMItem)e.Result))
                    {
                        if (_objIssueAndViewpointDetailsWindow != null)
                        {
                            _objIssueAndViewpointDetailsWindow.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Thrown errors, for example a null e.Result when nothing was created, end in a
                // failure record and a log entry.
                localXml.addUserDetails(_selectedProject, _strDescription, _strTitle, ConfigurationHandler.FLOW_FAILURE, _IssueType, _IssueStatus, _IssueSeverity, _IssueResponsibility);
                Log.WriteLog("CreateIssueAndViewpoint", "worker_ChangeViewpointName", ex.Message, LogType.Local);
            }
        }

        /// <summary>
        /// For RFI -- After Viewpoint Name Changed to RFI ID AND COMPLETE THE FLOW
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_ChangeViewpointNameRFI(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Same flow as worker_ChangeViewpointName, but it closes the RFI window and writes an
            // RFI record.
            try
            {
                if (_bRetryRequested)
                {
                    _bRetryRequested = false;
                    CreateIssueOrRFI();
                    return;
                }
                PMItem sylaroPMItem = (PMItem)e.Result;

                if (sylaroPMItem.SuccessFlag)
                {
                    if (renameViewPointWithCMiCPMItem((PMItem)e.Result))
                    {
                        if (_RFIsAndViewpointDetailsWindow != null)
                        {
                            _RFIsAndViewpointDetailsWindow.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                localXml.addUserDetailsForRFI(_selectedProject, _strDescription, _strTitle, _RFIStatus, _RFIResponsibility, _strDueDate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture), _strAnswer, ConfigurationHandler.FLOW_FAILURE);
                Log.WriteLog("CreateIssueAndViewpoint", "worker_ChangeViewpointNameRFI", ex.Message, LogType.Local);
            }
        }



        /// <summary>
        /// Renames the saved viewpoint by replacing it: it copies the viewpoint found by
        /// _strUniqueViewpointName, gives the copy the new name and the item's UUID, removes the
        /// original from Folder, then appends the copy and moves it to the end of Folder.
        /// Afterwards it reports success and writes the success record.
        /// </summary>
        private bool renameViewPointWithCMiCPMItem(PMItem _sylaroPMItem)
        {
            bool bIsItemRenamed = false;
            try
            {
                PMItem sylaroPMItem = _sylaroPMItem;
                DocumentSavedViewpoints oRootViewPoint = SavePts;
                bool bIsViewpointDeleted = false;

                foreach (SavedItem item in oRootViewPoint.Value)
                {
                    if (item.IsGroup)
                    {
                        if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                        {
                            foreach (SavedViewpoint child in (item as GroupItem).Children.OfType<SavedViewpoint>())
                            {
                                if (child.DisplayName == _strUniqueViewpointName)
                                {
                                    SavedViewpoint viewpointCopy = (SavedViewpoint)child.CreateCopy();
                                    // Example: Descid "12", title "Wall" and TempPMObjId "345"
                                    // give "12- Wall [345]".
                                    viewpointCopy.DisplayName = sylaroPMItem.Descid + "- " + _strTitle + " [" + sylaroPMItem.TempPMObjId + "]";
                                    if (!string.IsNullOrEmpty(sylaroPMItem.IssueUniqueIdentifier))
                                    {
                                        // The Guid constructor throws on text that is not in GUID
                                        // form; that error reaches the outer catch and its retry
                                        // prompt.
                                        viewpointCopy.Guid = new Guid(sylaroPMItem.IssueUniqueIdentifier);
                                    }

                                    try
                                    {
                                        // Removing the original and adding the copy gives the
                                        // viewpoint both the new name and the new Guid. If the
                                        // remove fails, the copy is not added and the user is
                                        // asked to rename the viewpoint by hand.
                                        oRootViewPoint.Remove(Folder, child);
                                        bIsViewpointDeleted = true;
                                    }
                                    catch
                                    {
                                        System.Windows.MessageBox.Show("Error occured while renaming the viewpoint. Please rename it manually with name :'" + sylaroPMItem.Descid + "'.", "SylaRo - Add Issue");
                                    }

                                    if (bIsViewpointDeleted)
                                    {
                                        oRootViewPoint.AddCopy(viewpointCopy);

                                        if (Folder != null)
                                        {
                                            // The copy lands at the end of the root and is moved
                                            // into the folder, the same way SaveViewpointinFolder
                                            // placed the original.
                                            oRootViewPoint.Move((GroupItem)SavePts.RootItem, SavePts.Value.Count - 1, Folder, Folder.Children.Count);
                                        }
                                    }
                                }
                            }
                        }
                        else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                        {
                            foreach (SavedViewpoint child in (item as GroupItem).Children.OfType<SavedViewpoint>())
                            {
                                if (child.DisplayName == _strUniqueViewpointName)
                                {
                                    SavedViewpoint viewpointCopy = (SavedViewpoint)child.CreateCopy();

                                    viewpointCopy.DisplayName = sylaroPMItem.Descid + "- " + _strTitle + " [" + sylaroPMItem.TempPMObjId + "]";
                                    // Same steps as the Issue branch, but the Guid comes from the
                                    // RFI's UUID.
                                    if (!string.IsNullOrEmpty(sylaroPMItem.RFIUUID))
                                    {
                                        viewpointCopy.Guid = new Guid(sylaroPMItem.RFIUUID);
                                    }

                                    try
                                    {
                                        oRootViewPoint.Remove(Folder, child);
                                        bIsViewpointDeleted = true;
                                    }
                                    catch
                                    {
                                        System.Windows.MessageBox.Show("Error occured while renaming the viewpoint. Please rename it manually with name :'" + sylaroPMItem.Descid + "'.", "SylaRo - Add Issue");
                                    }

                                    if (bIsViewpointDeleted)
                                    {
                                        oRootViewPoint.AddCopy(viewpointCopy);

                                        if (Folder != null)
                                        {
                                            oRootViewPoint.Move((GroupItem)SavePts.RootItem, SavePts.Value.Count - 1, Folder, Folder.Children.Count);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached whether or not a viewpoint with the saved name was found, so the
                // completion message and the success record depend only on the loop not throwing.
                if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                {
                    ErrorBox.ShowError("Operation Complete", "Issue - " + sylaroPMItem.Descid + " successfully created and is linked to Viewpoint - " + sylaroPMItem.Descid + "- " + _strTitle + " [" + sylaroPMItem.TempPMObjId + "]", SystemIcons.Error);
                    localXml.addUserDetails(_selectedProject, _strDescription, _strTitle, ConfigurationHandler.FLOW_SUCCESS, _IssueType, _IssueStatus, _IssueSeverity, _IssueResponsibility);
                }
                else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                {
                    ErrorBox.ShowError("Operation Complete", "RFI - " + sylaroPMItem.Descid + " successfully created and is linked to Viewpoint - " + sylaroPMItem.Descid + "- " + _strTitle + " [" + sylaroPMItem.TempPMObjId + "]", SystemIcons.Error);
                    localXml.addUserDetailsForRFI(_selectedProject, _strDescription, _strTitle, _RFIStatus, _RFIResponsibility, _strDueDate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture), _strAnswer, ConfigurationHandler.FLOW_SUCCESS);
                }
                // Set only after the loop and the success record finish without throwing.
                bIsItemRenamed = true;
            }
            catch (Exception ex)
            {
                bIsItemRenamed = false;
                Log.WriteLog("CreateIssueAndViewpoint", "renameViewPointWithCMiCPMItem", ex.Message, LogType.Local);

                // The progress window is paused while the user decides.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        _formProgressBar.suspendProgress();
                    }
                );

                var resultofUserResponse = System.Windows.Forms.MessageBox.Show("An error occured. Do you want to retry?", "SylaRo", MessageBoxButtons.RetryCancel);
                // Cancel closes the progress window and the details windows. Retry resumes
                // progress and runs this method again with the same item.
                if (resultofUserResponse == DialogResult.Cancel)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        _formProgressBar.Close();
                        if (_objIssueAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.Issue)
                        {
                            _objIssueAndViewpointDetailsWindow.Close();
                        }
                        if (_RFIsAndViewpointDetailsWindow != null || _SylaRoPmItemType == SylaRoPmItemType.RFI)
                        {
                            _RFIsAndViewpointDetailsWindow.Close();
                        }
                    });
                }
                else if (resultofUserResponse == DialogResult.Retry)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        _formProgressBar.resumeProgress();
                    });

                    renameViewPointWithCMiCPMItem(_sylaroPMItem);
                }

            }
            return bIsItemRenamed;
        }



        /// <summary>
        /// After Viewpoint Creation Completion Event Listener
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void worker_ViewpointCreationCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A retry chosen after an error starts once this worker has finished; the Issue or RFI
            // is created only after its viewpoint was.
            if (_bRetryRequested)
            {
                // Cleared before restarting, so the new run's completion does not trigger another
                // restart.
                _bRetryRequested = false;
                createandCheckFolder();
            }
            else if (_bViewpointCreated)
            {
                // The item is created only when the viewpoint reached its folder in this run.
                CreateIssueOrRFI();
            }
        }




        /// <summary>
        /// Worker Code for Creating RFI in ECM SYSTEM
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_CreateRFI(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Mirrors worker_CreateIssue. It sends the RFI status, due date and answer, uses the
            // RFI object code for the default folder and the upload, and carries RFIUUID.
            PMItem sylaroPMItem = new PMItem(_SylaRoPmItemType);
            try
            {
                string result = "";
                string errType = "";
                string errmsg = "";

                if (_selectedProject != null && !string.IsNullOrEmpty(_strTitle))
                {
                    // Reset before the thread starts for the same reason as in worker_CreateIssue.
                    dal.mreForUploadDoc.Reset();

                    Thread threadForAsync = new Thread(() => dal.creatOnlyRfiV2(ConfigurationHandler.userName, ConfigurationHandler.password,
                                                                        _selectedProject.ID, _strTitle, _strDescription,
                                                                        _RFIStatus.IssueStatusCode,
                                                                        _strDueDate,
                                                                        _strAnswer,
                                                                        _RFIResponsibility.IssueRespContactCode,
                                                                        _RFIResponsibility.IssueRespPartnName,
                                                                        _RFIResponsibility.IssueRespAbbrevPartnCode,
                                                                        out result, out errType, out errmsg));
                    threadForAsync.Start();
                    // Waits with no timeout for the create call to signal.
                    dal.mreForUploadDoc.WaitOne();

                    result = dal.resultForUploadDoc;
                    errType = dal.errTypeForUploadDoc;
                    errmsg = dal.errMsgUploadDoc;

                    sylaroPMItem.TempPMObjId = dal.tempPMObjId;
                    sylaroPMItem.ObjCount = dal.pmObjCount;
                    sylaroPMItem.Descid = dal.descid;
                    // Read by renameViewPointWithCMiCPMItem to give the renamed viewpoint the
                    // RFI's Guid.
                    sylaroPMItem.RFIUUID = dal.RFIUUID;

                    if (result == "success")
                    {
                        string responseFromUploadingAttachment;
                        string filename = string.Empty;
                        string defaultFolderID = dal.GetProjectDefaultFolder(ConfigurationHandler.userName, ConfigurationHandler.password,
                                                                            _selectedProject.ID.ToString(), ConfigurationHandler.RFI_OBJECT_CODE,
                                                                            out result, out errType, out errmsg);
                        if (result != "success")
                        {
                            ErrorBox.Show("SylaRo ECM", result, errmsg, SystemIcons.Error);
                        }
                        string latestFilePath = string.Empty;

                        // Same precedence as the Issue worker: no upload when neither snapshot
                        // flag is set or when there is no default folder id.
                        if (_bPNGSnapshotConvertedtoPDF == false && _bViewpointSnapshotSaved == false || string.IsNullOrEmpty(defaultFolderID))
                        {
                            ErrorBox.ShowError("SylaRo", "Viewpoint Image as attachment can not be uploaded to SylaRo", SystemIcons.Error);
                        }
                        else
                        {
                            if (_bPNGSnapshotConvertedtoPDF == false && _bViewpointSnapshotSaved == true)
                            {
                                ErrorBox.ShowError("SylaRo", "Viewpoint is uploaded in .png format to SylaRo", SystemIcons.Error);
                                filename = sylaroPMItem.Descid + "-" + _strTitle + "[" + sylaroPMItem.TempPMObjId + "].png";
                                if (!string.IsNullOrEmpty(PNGtempFileName))
                                {
                                    latestFilePath = dal.CompressFile(PNGtempFileName);
                                }
                            }
                            else if (_bPNGSnapshotConvertedtoPDF == true && _bViewpointSnapshotSaved == true)
                            {
                                filename = sylaroPMItem.Descid + "-" + _strTitle + "[" + sylaroPMItem.TempPMObjId + "].pdf";
                                if (!string.IsNullOrEmpty(_strViewpointSnapshotFilePath))
                                {
                                    latestFilePath = dal.CompressFile(_strViewpointSnapshotFilePath);
                                }
                            }

                            if (!string.IsNullOrEmpty(filename))
                            {
                                // Uploads with the RFI object code and the RFI's UUID.
                                this.UploadFileToSelectedDocType(latestFilePath, ConfigurationHandler.userName, ConfigurationHandler.password, sylaroPMItem.TempPMObjId, ConfigurationHandler.RFI_OBJECT_CODE, _selectedProject.ID, filename, defaultFolderID, dal.RFIUUID, out responseFromUploadingAttachment);
                            }

                            //Delete compressed file
                            try
                            {
                                File.Delete(latestFilePath);
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateRFI", exi.Message, LogType.Local);
                            }

                            try
                            {
                                if (File.Exists(_strViewpointSnapshotFilePath))
                                {
                                    File.Delete(_strViewpointSnapshotFilePath);
                                }
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateRFI", exi.Message, LogType.Local);
                            }

                            try
                            {
                                if (File.Exists(PNGtempFileName))
                                {
                                    File.Delete(PNGtempFileName);
                                }
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateRFI", exi.Message, LogType.Local);
                            }

                            try
                            {
                                if (File.Exists(tempFileName))
                                {
                                    File.Delete(tempFileName);
                                }
                            }
                            catch (Exception exi)
                            {
                                Log.WriteLog("CreateIssueAndViewpoint", "CreateRFI", exi.Message, LogType.Local);
                            }

                        }
                            // Set even when the attachment was not uploaded; success means only
                            // that the RFI was created.
                            sylaroPMItem.SuccessFlag = true;
                        System.Windows.Application.Current.Dispatcher.Invoke(
                            delegate
                            {
                                _formProgressBar.Close();
                            }
                        );

                        e.Result = sylaroPMItem;//  return the result object
                    }
                    else
                    {
                        // delete the already created viewpoint
                        sylaroPMItem.SuccessFlag = false;
                        // Shown from the worker thread; only the deletion is run on the UI thread.
                        DialogResult resultofUserResponse = System.Windows.Forms.MessageBox.Show("SylaRo RFI can not be created.  " + errmsg + " \n\n Do you want to delete the created Viewpoint?", "SylaRo - Add RFI", System.Windows.Forms.MessageBoxButtons.YesNo);
                        if (resultofUserResponse == System.Windows.Forms.DialogResult.Yes)
                        {
                            bool bIsViewpointDeleted = System.Windows.Application.Current.Dispatcher.Invoke(() => DeleteViewpoint());
                            if (bIsViewpointDeleted)
                            {
                                ErrorBox.ShowError("SylaRo - Add RFI", "Viewpoint Deleted Successfully", SystemIcons.Error);
                            }

                        }
                        System.Windows.Application.Current.Dispatcher.Invoke(
                            delegate
                            {
                                // On this failure path the RFI details window is closed with the
                                // progress window.
                                _formProgressBar.Close();
                                if (_RFIsAndViewpointDetailsWindow != null)
                                {
                                    _RFIsAndViewpointDetailsWindow.Close();
                                }
                            }
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        _formProgressBar.Close();
                    }
                );

                MessageBoxButtons buttons = MessageBoxButtons.RetryCancel;
                DialogResult result = System.Windows.Forms.MessageBox.Show("An error occured. Do you want to retry?", "SylaRo", buttons);

                // Cancel shows its message only when an RFI window exists. Retry sets the flag
                // that worker_ChangeViewpointNameRFI acts on.
                if (result == DialogResult.Cancel)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        delegate
                        {
                            if (_RFIsAndViewpointDetailsWindow != null)
                            {
                                _RFIsAndViewpointDetailsWindow.Close();
                                System.Windows.Forms.MessageBox.Show("View-Point 'RFI View' created but SylaRo-RFI could not be created.", "SylaRo", MessageBoxButtons.OK);
                            }
                        }
                    );

                }
                else if (result == DialogResult.Retry)
                {
                    // This worker is still busy; its completion handler starts the retry.
                    _bRetryRequested = true;
                }
                // The failure record is written whichever button was chosen.
                localXml.addUserDetailsForRFI(_selectedProject, _strDescription, _strTitle, _RFIStatus, _RFIResponsibility, _strDueDate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture), _strAnswer, ConfigurationHandler.FLOW_FAILURE);
                Log.WriteLog("CreateIssueAndViewpoint", "worker_CreateRFI", ex.Message, LogType.Local);
                e.Result = sylaroPMItem;
            }
        }



        /// <summary>
        /// Delete Viewpoint Method for DELETING VIEWPOINT
        /// </summary>
        public bool DeleteViewpoint()
        {
            // Removes from Folder every viewpoint inside a top-level group whose name matches
            // _strUniqueViewpointName, and returns true if any removal succeeded. If SavePts was
            // never set, the loop throws, the catch logs it, and false is returned.
            bool bIsViewpointDeleted = false;
            try
            {
                DocumentSavedViewpoints oRootViewPoint = SavePts;
                foreach (SavedItem item in oRootViewPoint.Value)
                {
                    if (item.IsGroup)
                    {
                        if (_SylaRoPmItemType == SylaRoPmItemType.Issue)
                        {
                            foreach (SavedViewpoint child in (item as GroupItem).Children.OfType<SavedViewpoint>())
                            {
                                if (child.DisplayName == _strUniqueViewpointName)
                                {
                                    try
                                    {
                                        oRootViewPoint.Remove(Folder, child);
                                        bIsViewpointDeleted = true;
                                    }
                                    catch
                                    {
                                        System.Windows.MessageBox.Show("An Error occured while deleting the viewpoint", "SylaRo - Add Issue");
                                    }
                                }
                            }
                        }
                        else if (_SylaRoPmItemType == SylaRoPmItemType.RFI)
                        {
                            foreach (SavedViewpoint child in (item as GroupItem).Children.OfType<SavedViewpoint>())
                            {
                                if (child.DisplayName == _strUniqueViewpointName)
                                {
                                    SavedViewpoint vp = (SavedViewpoint)child.CreateCopy();
                                    try
                                    {
                                        oRootViewPoint.Remove(Folder, child);
                                        bIsViewpointDeleted = true;
                                    }
                                    catch
                                    {
                                        System.Windows.MessageBox.Show("An Error occured while deleting the viewpoint", "SylaRo - Add RFI");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("CreateIssueAndViewpoint", "DeleteViewpoint", ex.Message, LogType.Local);
            }
            return bIsViewpointDeleted;
        }

        #endregion Create Issue or RFI



        /// <summary>
        /// Renders the current view to a PNG file at PNGtempFileName, sized to the primary screen,
        /// and sets _bViewpointSnapshotSaved once the file loads and re-encodes without error.
        /// </summary>
        public bool ViewpointImage(SavedViewpoint newViewPoint)
        {
            try
            {
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Inside ViewpointImage Method", LogType.Trace);

                System.Drawing.Rectangle aScreen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                Document doc_CurrentView = Autodesk.Navisworks.Api.Application.ActiveDocument;

                // GetTempFileName creates an empty file and returns its path. The PNG goes beside
                // it with ".png" appended, so both files exist until the create workers delete
                // them.
                tempFileName = Path.GetTempFileName();

                PNGtempFileName = tempFileName + ".png";
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "PNGtempFileName  is " + PNGtempFileName, LogType.Trace);
                InwOpState10 oState = ComApiBridge.State;
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Line 1 ", LogType.Trace);

                // Fetches the option set of the named export plugin. The options changed below are
                // passed back to it when it runs.
                InwOaPropertyVec oPlugnOptions = oState.GetIOPluginOptions("lcodpimage");
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Line2 ", LogType.Trace);

                foreach (InwOaProperty oOptionProperty in oPlugnOptions.Properties())
                {
                    // No export.image.file as I will pass that against DriveIOPlugin
                    if (oOptionProperty.name == "export.image.format")
                    {
                        oOptionProperty.value = "lcodpexpng";
                    }
                    // The image takes the size of the primary screen's bounds; for example, a 1920
                    // by 1080 screen gives a 1920 by 1080 image.
                    if (oOptionProperty.name == "export.image.height")
                        oOptionProperty.value = aScreen.Height;
                    if (oOptionProperty.name == "export.image.width")
                        oOptionProperty.value = aScreen.Width;
                }
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Line 3 ", LogType.Trace);

                // Writes the rendered image to the PNG path using the edited options.
                oState.DriveIOPlugin("lcodpimage", PNGtempFileName, oPlugnOptions);
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Line 4 ", LogType.Trace);

                // Loading the file and encoding it into a memory stream throws if no readable
                // image was written, which leaves the flag false.
                System.Drawing.Bitmap img = new System.Drawing.Bitmap(PNGtempFileName);
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Line 5 ", LogType.Trace);

                MemoryStream jpegStream = new MemoryStream();
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Line 6 ", LogType.Trace);

                img.Save(jpegStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Viewpoint Snapshot Saved ", LogType.Trace);

                jpegStream.Close();
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", "Image Stream Closed", LogType.Trace);
                _bViewpointSnapshotSaved = true;
            }
            catch (Exception ex)
            {
                Log.WriteLog("CreateIssueAndViewpoint", "ViewpointImage", ex.Message, LogType.Local);
            }
            // Returns the field, so the caller and the create workers see the same value.
            return _bViewpointSnapshotSaved;
        }


        /// <summary>
        /// Posts a file with form fields through dal.UploadFiles and sets result to the status code
        /// read from the XML reply. result stays empty if there was no reply or the call threw.
        /// </summary>
        public void UploadFileToSelectedDocType(string sUploadFilePath, string userName, string password, string itemID, string itemCode, long projID, string fileName, string selectedDocTypeCode, string UUID, out string result)
        {
            result = "";
            try
            {
                // An empty path throws here, so nothing is sent and the catch logs the error.
                DateTime dDocFileModifiedDate = File.GetLastWriteTimeUtc(sUploadFilePath);

                NameValueCollection values = new NameValueCollection();
                // The user name is encrypted with ConfigurationHandler's Triple DES helper, turned
                // into ASCII bytes, then Base64 encoded; the password gets the same treatment.
                values.Add("username", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(ConfigurationHandler.userName))));
                values.Add("password", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(ConfigurationHandler.password))));
                values.Add("itemId", itemID);
                values.Add("itemCode", itemCode);
                values.Add("docTypeCode", selectedDocTypeCode);
                values.Add("projectId", projID.ToString());
                // Example: fileName "12-Wall[345].pdf" gives the document title "12-Wall[345]".
                values.Add("docTitle", Path.GetFileNameWithoutExtension(fileName));
                values.Add("fileName", fileName);
                // DateTime.ToString with no format uses the current culture, so this value's text
                // depends on the machine's settings.
                values.Add("file_modified_date", dDocFileModifiedDate.ToString());
                values.Add("uuid", UUID);
                values.Add("source", ConfigurationHandler.SOURCE);

                dal.UploadFiles(sUploadFilePath, values);
                XElement resultNode = null;

                // The reply is read from a dal field set by UploadFiles, and is parsed only when
                // it is non-empty.
                if (!string.IsNullOrEmpty(dal.responseFromUploadingAttachmentsAsync))
                {
                    resultNode = XElement.Parse(dal.responseFromUploadingAttachmentsAsync);
                }

                if (resultNode != null)
                {
                    // If either element is missing, .Value throws and the catch logs it, leaving
                    // result at whatever was set before.
                    result = resultNode.Element("SynchStatuscode").Value;
                    string desc = resultNode.Element("SynchResponseDesc").Value;
                    Log.WriteLog("ShowRepoUserControl", "UploadFileToSelectedDocType", "Method Response: " + result + "Response Description: " + desc, LogType.Trace);
                    if (result != "success")
                    {
                        ErrorBox.Show("MESSAGE_CAPTION", result, desc, SystemIcons.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("CreateIssueAndViewpoint", "UploadFileToSelectedDocType", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.Local);
            }
        }

        /// <summary>
        /// Builds a one-page PDF whose page matches the PNG's pixel size and draws the image on it
        /// at full size, then saves it to a new temporary path. The flag is set only if every step
        /// succeeds, so any failure leads to the PNG being uploaded instead.
        /// </summary>
        public bool ConvertPNGSnapshotOfViewpointToPDF()
        {
            try
            {
                PDDocument doc = new PDDocument();
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 1 ", LogType.Trace);

                // This stream is read only to learn the image's width and height; the image drawn
                // on the page is loaded from the file separately below.
                java.io.InputStream fis = new java.io.FileInputStream(PNGtempFileName);
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 2 ", LogType.Trace);

                BufferedImage image = javax.imageio.ImageIO.read(fis);
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 3 ", LogType.Trace);
                
                float w = image.getWidth();
                float h = image.getHeight();

                // One PDF unit per pixel, so a 1920 by 1080 snapshot gives a 1920 by 1080 page
                // that the image fills exactly.
                PDPage page = new PDPage(new PDRectangle(w, h));
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 4 ", LogType.Trace);

                doc.addPage(page);
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 5 ", LogType.Trace);

                PDImageXObject pdImageXObject = PDImageXObject.createFromFile(PNGtempFileName, doc);
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 6 ", LogType.Trace);

                PDPageContentStream contentStream = new PDPageContentStream(doc, page);
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 7 ", LogType.Trace);

                // Drawn at the page origin at its natural size, so with the page sized to the
                // image it covers the whole page.
                contentStream.drawImage(pdImageXObject, 0, 0);
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 8 ", LogType.Trace);

                // The content stream is closed before the document is saved so the drawing is
                // written into the page.
                contentStream.close();
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 9 ", LogType.Trace);

                fis.close();
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 10 ", LogType.Trace);

                // GetTempFileName creates an empty file, which the save then overwrites with the
                // PDF.
                _strViewpointSnapshotFilePath = Path.GetTempFileName();
                doc.save(_strViewpointSnapshotFilePath);
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 11 ", LogType.Trace);

                doc.close();
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 12 ", LogType.Trace);


                // Set last, after the save and close, so a failure at any step above leaves it
                // false.
                _bPNGSnapshotConvertedtoPDF = true;
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGSnapshotOfViewpointToPDF", "Line 13 ", LogType.Trace);

            }
            catch (Exception ex)
            {
                // Failures are logged with the stack trace, and the method returns false unless an
                // earlier call already set the flag.
                Log.WriteLog("CreateIssueAndViewpoint", "ConvertPNGtoPDF", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.Local);
            }
            return _bPNGSnapshotConvertedtoPDF;
        }
    }
}
