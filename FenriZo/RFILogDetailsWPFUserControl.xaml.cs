/*
 * A user control that shows one RFI list entry: its id, title, status, responsible contact, due
 * date, question or answer, and viewpoint image. The constructor stores the given model, or a new
 * one when null is passed, and makes it the DataContext. Each property setter writes to the model
 * first and then copies the value into the matching text block. Question and Answer share one
 * display area, so setting either one hides the other. Two hyperlink handlers read an RFIListItems
 * from the clicked link's DataContext. One selects the matching Navisworks saved viewpoint by
 * GUID, and the other fetches a PM item URL through DMRepoDAL and opens it in a browser.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using UtilityClass;
using WinForms = System.Windows.Forms;

namespace FenriZo
{
    /// <summary>
    /// Interaction logic for RFILogDetailsWPFUserControl.xaml
    /// </summary>
    public partial class RFILogDetailsWPFUserControl : UserControl
    {
        #region ConstructorRegion
        private RFIListItems _modelObject;
        DMRepoDAL dal = new DMRepoDAL();
        /// <summary>
        /// This constructor leaves _modelObject null, so every property below throws a
        /// NullReferenceException until the other constructor is used.
        /// </summary>
        public RFILogDetailsWPFUserControl()
        {
            InitializeComponent();
        }

        public RFILogDetailsWPFUserControl(RFIListItems modelObject)
        {
            if (modelObject != null)
            {
                _modelObject = modelObject;
            }
            else
            {
                _modelObject = new RFIListItems();
            }
            InitializeComponent();
            // XAML bindings resolve against this model, and the hyperlink handlers cast their
            // link's DataContext back to RFIListItems.
            this.DataContext = _modelObject;
        }
        #endregion ConstructorRegion
        #region Property Registration
        /// <summary>
        /// Each setter updates the modelObject and the matching text block.
        /// The Get method returns the value held by the modelObject.
        /// </summary>
        #region RFIID Properties
        public string RFIID
        {
            get
            {
                // pmItem must be non-null, because both accessors dereference it without a check.
                return this._modelObject.pmItem.Descid;
            }

            set
            {
                this._modelObject.pmItem.Descid = value;
                this.txtblkRFIID.Text = this._modelObject.pmItem.Descid;
            }
        }
        #endregion RFIID AutoProperty
        #region RFITitle Properties
        public string RFITitle
        {
            get
            {
                return this._modelObject.pmItem.RFITitle;
            }

            set
            {
                this._modelObject.pmItem.RFITitle = value;
                this.txtblkRFITitle.Text = this._modelObject.pmItem.RFITitle;
            }
        }
        #endregion RFITitle AutoProperty
        #region RFIStatus Properties
        public string _RFIStatus
        {
            get
            {
                // RFIStatus, and RFIResp in the next property, must be non-null for the same
                // reason.
                return this._modelObject.RFIStatus.IssueStatusDesc;
            }

            set
            {
                this._modelObject.RFIStatus.IssueStatusDesc = value;
                this.txtblkRFIStatus.Text = this._modelObject.RFIStatus.IssueStatusDesc;
            }
        }
        #endregion RFIStatus AutoProperty
        #region RFIResp Properties
        public string _RFIResp
        {
            get
            {
                return this._modelObject.RFIResp.IssueRespContactName;
            }

            set
            {
                this._modelObject.RFIResp.IssueRespContactName = value;
                this.txtblkRespVal.Text = this._modelObject.RFIResp.IssueRespContactName;
            }
        }
        #endregion RFIResp AutoProperty
        #region Due Date Properties
        public string DueDate
        {
            get
            {
                return this._modelObject.dueDate;
            }

            set
            {
                this._modelObject.dueDate = value;
                this.txtblkDateValue.Text = this._modelObject.dueDate;
            }
        }
        #endregion Date Auto Property 
        #region Question Properties
        public string Question
        {
            get
            {
                return this._modelObject.Question;
            }

            set
            {
                // Every exception in this setter is swallowed without logging. A failure after the
                // model assignment can leave the model updated while the panels are unchanged.
                try
                {
                    this._modelObject.Question = value;
                    // it is for preventing data binding issue
                    this.txtblkAnswer.Visibility = Visibility.Collapsed;
                    this.txtblkAnswerVal.Visibility = Visibility.Collapsed;

                    this.txtblkQuestion.Visibility = Visibility.Visible;
                    this.txtblkQuestionVal.Visibility = Visibility.Visible;
                    this.txtblkQuestionVal.Text = this._modelObject.Question;
                }
                catch
                {

                }
            }
        }
        #endregion Question AutoProperty
        #region Answer
        public string Answer
        {
            get
            {
                return this._modelObject.Answer;
            }

            set
            {
                // This setter has no try block, so a failure here reaches the caller, unlike the
                // Question setter.
                this._modelObject.Answer = value;

                // it is for preventing data binding issue
                this.txtblkQuestion.Visibility = Visibility.Collapsed;
                this.txtblkQuestionVal.Visibility = Visibility.Collapsed;

                this.txtblkAnswer.Visibility = Visibility.Visible;
                this.txtblkAnswerVal.Visibility = Visibility.Visible;
                this.txtblkAnswerVal.Text = this._modelObject.Answer;
            }
        }
        #endregion Answer AutoProperty
        #region ViewpointImage
        public System.Drawing.Image ViewpointImage
        {
            get
            {
                return this._modelObject.VPImage;
            }

            set
            {
                // The model is updated before conversion. If conversion fails, for example a null
                // image throws on Save, the getter returns the new value while imgViewPoint keeps
                // its previous source.
                this._modelObject.VPImage = value;
                try
                {
                    var bitmapImage = new BitmapImage();
                    using (var mem = new MemoryStream())
                    {
                        this._modelObject.VPImage.Save(mem, System.Drawing.Imaging.ImageFormat.Png);
                        // Rewinds the stream after writing, so BitmapImage reads the PNG from its
                        // first byte.
                        mem.Seek(0, SeekOrigin.Begin);

                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = mem;
                        // OnLoad makes the image decode fully during EndInit, so the using block
                        // can dispose the stream afterwards without blanking the image.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                    }
                    imgViewPoint.Source = bitmapImage;
                }
                catch (Exception ex)
                {
                    Log.WriteLog("RFILogDetailsWPFUserControl", "ViewpointImage", ex.Message);
                }
            }
        }
        #endregion
        #endregion Property Registration
        private void hyplnkView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Autodesk.Navisworks.Api.SavedViewpoint objSavedViewPoint = null;
                Hyperlink objHyperlink = sender as Hyperlink;

                // A sender that is not a Hyperlink, or a DataContext that is not an RFIListItems,
                // throws here and is only logged, with no error box shown.
                RFIListItems objRFIListItems = (RFIListItems)objHyperlink.DataContext;

                // A null or malformed RFIUUID throws during parsing and is only logged.
                Guid Uuid = Guid.Parse(objRFIListItems.pmItem.RFIUUID);
                Autodesk.Navisworks.Api.Document oDoc = Autodesk.Navisworks.Api.Application.ActiveDocument;

                Autodesk.Navisworks.Api.DocumentParts.DocumentSavedViewpoints objSavedViewpoints = oDoc.SavedViewpoints;

                // An all-empty GUID skips the lookup, so objSavedViewPoint stays null and leads to
                // the "No Viewpoint Found." message.
                if (Uuid != Guid.Empty)
                {
                    // The direct cast throws if the GUID resolves to an item that is not a
                    // SavedViewpoint; a null result passes through to the else branch.
                    objSavedViewPoint = (Autodesk.Navisworks.Api.SavedViewpoint)objSavedViewpoints.ResolveGuid(Uuid);
                }
                if (objSavedViewPoint != null)
                {
                    // Makes the found viewpoint the active document's current saved viewpoint.
                    Autodesk.Navisworks.Api.Application.ActiveDocument.SavedViewpoints.CurrentSavedViewpoint = objSavedViewPoint;
                }
                else
                {
                    ErrorBox.ShowError("SylaRo", "No Viewpoint Found.", System.Drawing.SystemIcons.Error);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("RFILogDetailsWPFUserControl", "hyplnkView_Click", ex.Message);
            }
        }


        private void hypEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String strPMURL = "";
                string strPMItemObjId = "";
                string result = "", errType = "", errMsg = "";
                Hyperlink objHyperlink = sender as Hyperlink;
                RFIListItems objRFIListItems = (RFIListItems)objHyperlink.DataContext;
                // A null DataContext leaves the object id empty, which leads to the empty-text
                // error path described below.
                if (objRFIListItems != null)
                {
                    strPMItemObjId = objRFIListItems.pmItem.TempPMObjId;
                }

                // With no object id the service is never called, result stays empty, and the
                // error box is shown with empty text.
                if (!string.IsNullOrEmpty(strPMItemObjId))
                {
                    // Credentials and the RFI object code come from ConfigurationHandler. The call
                    // returns the URL and reports its outcome through the result and errMsg out
                    // parameters.
                    strPMURL = dal.GetPMItemJSPURL(ConfigurationHandler.userName, ConfigurationHandler.password, ConfigurationHandler.RFI_OBJECT_CODE, strPMItemObjId, out result, out errType, out errMsg);
                }

                // Any result other than success, including an empty one, shows the error box.
                if (result != "success")
                {
                    ErrorBox.Show("SylaRo ECM", result, errMsg, System.Drawing.SystemIcons.Error);
                }
                else
                {
                    // A successful call that returns an empty URL does nothing and shows no
                    // message.
                    if (!string.IsNullOrEmpty(strPMURL))
                    {
                        SylaRoNavisworksPlugin.DisplayPMItemInBrowser(strPMURL);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("RFILogDetailsWPFUserControl", "hypEdit_Click", ex.Message);
            }
        }
    }
}
