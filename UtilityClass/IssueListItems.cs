/*
 * Groups the parts that describe one issue entry behind plain get/set properties: a PMItem created
 * with the Issue item type, its type, severity, status and responsibility, plus an image. The
 * constructor fills every part except VPImage with a fresh empty object, so a new instance returns
 * non-null parts whose IsEmpty is true. VPImage stays null until it is set.
 */
using System;
using System.Drawing;

namespace UtilityClass
{
    public class IssueListItems
    {
        #region private Variables
        private PMItem m_PmItem;
        private IssueType m_IssueType;
        private IssueSeverity m_IssueSeverity;
        private IssueStatus m_IssueStatus;
        private IssueResponsibility m_IssueResp;
        private Image m_VPImage;
        
        #endregion
        public IssueType Type
        {
            get { return m_IssueType; }
            set { m_IssueType = value; }
        }
        public PMItem PmItem
        {
            get { return m_PmItem; }
            set { m_PmItem = value; }
        }
        public IssueSeverity Severity
        {
            get { return m_IssueSeverity; }
            set { m_IssueSeverity = value; }
        }
        public IssueStatus Status
        {
            get { return m_IssueStatus; }
            set { m_IssueStatus = value; }
        }
        public IssueResponsibility IssueResp
        {
            get { return m_IssueResp; }
            set { m_IssueResp = value; }
        }
        public Image VPImage
        {
            get { return m_VPImage; }
            set { m_VPImage = value; }
        }
        /// <summary>
        /// The setters accept null, so these parts are non-null only until a caller assigns null to
        /// one of them.
        /// </summary>
        public IssueListItems()
        {
            m_PmItem = new PMItem(PMItem.SylaRoPmItemType.Issue);
            m_IssueType = new IssueType();
            m_IssueSeverity = new IssueSeverity();
            m_IssueStatus = new IssueStatus();
            m_IssueResp = new IssueResponsibility();
        }
    }
}
