/*
 * Holds an issue status as description, code and class code strings plus an active flag, with Text
 * giving the description for display.
 */
namespace UtilityClass
{
    public class IssueStatus
    {

        #region Private Variables

        private string m_IssueStatusDesc;

        private string m_IssueStatusCode;

        private string m_IssueStatusClassCode;

        private bool m_IssueStatusActiveFlag;

        #endregion

        #region Public Properties

        public string IssueStatusDesc
        {
            get { return m_IssueStatusDesc; }
            set { m_IssueStatusDesc = value; }
        }
        
        public string IssueStatusClassCode
        {
            get { return m_IssueStatusClassCode; }
            set { m_IssueStatusClassCode = value; }
        }
        public string IssueStatusCode
        {
            get { return m_IssueStatusCode; }
            set { m_IssueStatusCode = value; }
        }

        public bool IssueStatusActiveFlag
        {
            get { return m_IssueStatusActiveFlag; }
            set { m_IssueStatusActiveFlag = value; }
        }

        public string Text
        {
            get
            {
                return m_IssueStatusDesc;
            }

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Looks only at the code and the description; the class code and the active flag never
        /// affect the result, so an inactive status with both strings set is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(m_IssueStatusCode)
                   || string.IsNullOrEmpty(m_IssueStatusDesc))
                return true;
            else
                return false;
        }

        #endregion

        #region C-Tor

        /// <summary>
        /// Strings start empty and the flag starts false, so a new instance is both empty and
        /// inactive.
        /// </summary>
        public IssueStatus()
        {
            m_IssueStatusDesc = string.Empty;
            m_IssueStatusCode = string.Empty;
            m_IssueStatusClassCode = string.Empty;
            m_IssueStatusActiveFlag = false;
        }

        #endregion

    }
}
