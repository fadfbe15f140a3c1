using System.Drawing;

namespace UtilityClass
{
    /// <summary>
    /// One RFI row: its item record plus status, responsible contact, question, answer, due date
    /// and an optional image.
    /// </summary>
    public class RFIListItems
    {
        #region private Variables
        private PMItem m_PmItem;
        private IssueStatus m_RFIStatus;
        private IssueResponsibility m_RFIResp;
        private string m_Question;
        private string m_Answer;
        private string m_DueDate;
        private Image m_VPImage;
        #endregion
        public PMItem pmItem
        {
            get { return m_PmItem; }
            set { m_PmItem = value; }
        }
        public IssueStatus RFIStatus
        {
            get { return m_RFIStatus; }
            set { m_RFIStatus = value; }
        }
        public IssueResponsibility RFIResp
        {
            get { return m_RFIResp; }
            set { m_RFIResp = value; }
        }
        public string Question
        {
            get { return m_Question; }
            set { m_Question = value; }
        }
        public string Answer
        {
            get { return m_Answer; }
            set { m_Answer = value; }
        }
        public string dueDate
        {
            get { return m_DueDate; }
            set { m_DueDate = value; }
        }
        public Image VPImage
        {
            get { return m_VPImage; }
            set { m_VPImage = value; }
        }
        /// <summary>
        /// The item, status and contact start as empty objects, so the server reply can be written
        /// straight into them. VPImage stays null until it is assigned.
        /// </summary>
        public RFIListItems()
        {
            m_PmItem = new PMItem(PMItem.SylaRoPmItemType.RFI);
            m_RFIStatus = new IssueStatus();
            m_RFIResp = new IssueResponsibility();
            m_Question = string.Empty;
            m_Answer = string.Empty;
            m_DueDate = string.Empty;
        }
    }
}
