/*
 * Holds who is responsible for an issue as four strings: a contact code and name, and a partner
 * abbreviation code and name. Text exposes only the contact name for display, and IsEmpty reports
 * whether the record is incomplete.
 */
namespace UtilityClass
{
    public class IssueResponsibility
    {
        #region Private Variables
        private string m_IssueRespContactCode;
        private string m_IssueRespAbbrevPartnCode;
        private string m_IssueRespContactName;
        private string m_IssueRespPartnName;
        #endregion
        #region Public Properties
        public string IssueRespContactCode
        {
            get { return m_IssueRespContactCode; }
            set { m_IssueRespContactCode = value; }
        }

        public string IssueRespAbbrevPartnCode
        {
            get { return m_IssueRespAbbrevPartnCode; }
            set { m_IssueRespAbbrevPartnCode = value; }
        }
        public string IssueRespContactName
        {
            get { return m_IssueRespContactName; }
            set { m_IssueRespContactName = value; }
        }

        public string IssueRespPartnName
        {
            get { return m_IssueRespPartnName; }
            set { m_IssueRespPartnName = value; }
        }
        public string Text
        {
            get
            {
                return m_IssueRespContactName;
            }

        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Returns true if any one of the four strings is null or empty, so a record with only the
        /// contact name filled in still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(m_IssueRespContactCode)
                   || string.IsNullOrEmpty(m_IssueRespAbbrevPartnCode)
                   || string.IsNullOrEmpty(m_IssueRespContactName)
                   || string.IsNullOrEmpty(m_IssueRespPartnName))
            { return true; }
            else
                return false;
            
        }
        #endregion
        #region C-Tor
        /// <summary>
        /// Starts every field at string.Empty, so a new instance is empty and Text returns an empty
        /// string rather than null.
        /// </summary>
        public IssueResponsibility()
        {
            m_IssueRespContactCode = string.Empty;
            m_IssueRespAbbrevPartnCode = string.Empty;
            m_IssueRespContactName = string.Empty;
            m_IssueRespPartnName = string.Empty;
        }
        #endregion
    }
}
