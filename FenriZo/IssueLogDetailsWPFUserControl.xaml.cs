/*
 * Shows the details of one issue in a WPF user control and lets the user jump to its saved
 * viewpoint or open its edit page. The constructor binds the control's DataContext to an
 * IssueListItems model. The string properties write through to that model and copy the stored
 * value into a matching text block, while ViewpointImage converts a System.Drawing image into a
 * WPF BitmapImage. The two hyperlink handlers take their model from the clicked hyperlink's
 * DataContext rather than from the field, and they log exceptions instead of rethrowing them.
 */
using System;
using UtilityClass;
using System.Windows;
using System.IO;
using System.Windows.Media.Imaging;
using Autodesk.Navisworks.Api;
using WPF = System.Windows.Controls;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for IssueLogDetailsWPFUserControl.xaml
    /// </summary>
    public partial class IssueLogDetailsWPFUserControl : WPF.UserControl
    {
        /// <summary>
        /// Model shared by every property and bound as DataContext; only the parameterized
        /// constructor assigns it.
        /// </summary>
        IssueListItems _modelObject;

        /// <summary>
        /// Data access object used by hypEdit_Click to fetch the edit page URL.
        /// </summary>
        DMRepoDAL dal = new DMRepoDAL();
        public IssueLogDetailsWPFUserControl()
        {
        }

        public IssueLogDetailsWPFUserControl(IssueListItems modelObject)
        {
            if (modelObject != null)
            {
                _modelObject = modelObject;
            }
            else
            {
                // A null argument is replaced with an empty model, so the DataContext set below is
                // never null.
                _modelObject = new IssueListItems();
            }

            // InitializeComponent must run before the DataContext is set and before any setter
            // touches the named text blocks.
            InitializeComponent();
            this.DataContext = _modelObject;

        }       
        public string IssueId
        {
            get
            {                
                return _modelObject.PmItem.Descid;
            }
            set
            {
                // Each setter stores the value in the model first, then mirrors the stored value
                // into its text block by hand.
                _modelObject.PmItem.Descid = value;
                txtblkIssueID.Text = _modelObject.PmItem.Descid;
            }
        }

        public string IssueTitle
        {
            get
            {
                return _modelObject.PmItem.IssueTitle;
            }
            set
            {
                _modelObject.PmItem.IssueTitle = value;
                txtblkIssueTitle.Text = _modelObject.PmItem.IssueTitle;
            }
        }

        public string _IssueStatus
        {
            get
            {
                return _modelObject.Status.IssueStatusDesc;
            }
            set
            {
                _modelObject.Status.IssueStatusDesc = value;
                txtblkIssueStatus.Text = _modelObject.Status.IssueStatusDesc;
            }
        }

        public string _IssueType
        {
            get
            {
                return _modelObject.Type.IssueTypeDesc;
            }
            set
            {
                _modelObject.Type.IssueTypeDesc = value;
                txtblkTypeValue.Text = _modelObject.Type.IssueTypeDesc;
            }
        }

        public string _IssueSeverity
        {
            get
            {
                return _modelObject.Severity.IssueSeverityDesc;
            }
            set
            {
                _modelObject.Severity.IssueSeverityDesc = value;
                txtblkSeverityVal.Text = _modelObject.Severity.IssueSeverityDesc;
            }
        }
        public string _IssueResp
        {
            get
            {
                return _modelObject.IssueResp.IssueRespContactName;
            }
            set
            {
                _modelObject.IssueResp.IssueRespContactName = value;
                txtblkRespVal.Text = _modelObject.IssueResp.IssueRespContactName;
            }
        }

        public System.Drawing.Image ViewpointImage
        {
            get
            {
                return _modelObject.VPImage;
            }
            set
            {
               // The model is updated before conversion, so it keeps the new image even if the
               // conversion below fails.
               _modelObject.VPImage = value;

                try
                {
                    BitmapImage bitmapimage = new BitmapImage();
                                        
                    using (MemoryStream memory = new MemoryStream())
                    {                                                    
                        _modelObject.VPImage.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                        // Save leaves the position at the end of the stream, so it is rewound;
                        // otherwise the decoder would read nothing.
                        memory.Seek(0, SeekOrigin.Begin);
                        
                        bitmapimage.BeginInit();
                        bitmapimage.StreamSource = memory;
                        // OnLoad makes EndInit decode the whole stream at once, so the bitmap
                        // stays usable after the using block disposes the stream.
                        bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapimage.EndInit();
                    }
                    imgViewPoint.Source = bitmapimage;
                    
                }
                catch(Exception ex)
                {
                    // A failed conversion, including a null image, is only logged, and
                    // imgViewPoint keeps its previous source.
                    Log.WriteLog("IssueLogDetailsWPFUserControl", "ViewpointImage", ex.Message, LogType.Error);
                }
            }
        }

        private void hyplnkView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SavedViewpoint viewPoint = null;

                System.Windows.Documents.Hyperlink hyplnkView = sender as System.Windows.Documents.Hyperlink;
                IssueListItems modelObject = (IssueListItems)hyplnkView.DataContext;
                // Guid.Parse throws a FormatException for an identifier that is not a GUID; the
                // catch below logs it.
                System.Guid issueguid = System.Guid.Parse(modelObject.PmItem.IssueUniqueIdentifier);

                Document aDocument = Autodesk.Navisworks.Api.Application.ActiveDocument;
                var savedViewpoints = aDocument.SavedViewpoints;

                // An empty GUID skips the lookup and leaves viewPoint null, which leads to the "No
                // Viewpoint Found" message. A resolved item that is not a SavedViewpoint makes the
                // cast throw, and that exception is logged.
                if (issueguid != System.Guid.Empty) viewPoint = (SavedViewpoint)savedViewpoints.ResolveGuid(issueguid);

                // Assigning CurrentSavedViewpoint makes the active Navisworks document switch to
                // that view.
                if (viewPoint != null) Autodesk.Navisworks.Api.Application.ActiveDocument.SavedViewpoints.CurrentSavedViewpoint = viewPoint;
                else ErrorBox.ShowError("SylaRo", "No Viewpoint Found.", System.Drawing.SystemIcons.Error); 

            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueLogDetailsWPFUserControl", "hyplnkView_Click", ex.Message, LogType.Error);
            }
        }

        private void hypEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strRedirectPath = "";
                string strPMSrc = "";
                string strErrType = "";
                string strStatus = "";
                string strErrMsg = "";                

                System.Windows.Documents.Hyperlink hypEdit = sender as System.Windows.Documents.Hyperlink;
                IssueListItems modelObject = (IssueListItems)hypEdit.DataContext;

                if (modelObject != null)
                {
                    // A null model leaves strPMSrc empty, so no request is made.
                    strPMSrc = modelObject.PmItem.TempPMObjId;
                }

                if (!string.IsNullOrEmpty(strPMSrc))
                {
                    // The call returns the redirect URL and reports its outcome through the
                    // status, error type and message outputs.
                    strRedirectPath = dal.GetPMItemJSPURL(ConfigurationHandler.userName, ConfigurationHandler.password, ConfigurationHandler.ISSUE_OBJECT_CODE, strPMSrc, out strStatus, out strErrType, out strErrMsg);
                }

                // When no request was made, strStatus is still empty, so the error box is shown
                // with an empty status and message.
                if (strStatus != "success")
                {
                    ErrorBox.Show("SylaRo ECM", strStatus, strErrMsg, System.Drawing.SystemIcons.Error);
                }
                else
                {
                    // A successful status with an empty URL does nothing.
                    if (!string.IsNullOrEmpty(strRedirectPath))
                    {
                        SylaRoNavisworksPlugin.DisplayPMItemInBrowser(strRedirectPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("IssueLogDetailsWPFUserControl", "hypEdit_Click", ex.Message, LogType.Error);
            }
        }
    }
}
