/*
 * Holds an issue type as a code and a description; Text returns the description, and IsEmpty is
 * true when either string is null or empty.
 */
namespace UtilityClass
{
    public class IssueType
    {
        #region Private Variables
        private string m_IssueTypeCode;

        private string m_IssueTypeDesc;
        
        #endregion
        #region Public Properties

        public string IssueTypeCode
        {
            get { return m_IssueTypeCode; }
            set { m_IssueTypeCode = value; }
        }

        public string IssueTypeDesc
        {
            get { return m_IssueTypeDesc; }
            set { m_IssueTypeDesc = value; }
        }

        public string Text
        {
            get
            {
                return m_IssueTypeDesc;
            }

        }
        #endregion

        #region Public Methods

        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(m_IssueTypeCode)
                   || string.IsNullOrEmpty(m_IssueTypeDesc))
                return true;
            else
                return false;
        }

        #endregion

        #region C-Tor

        /// <summary>
        /// Both strings start as string.Empty, so a new instance is empty and Text gives an empty
        /// string, not null.
        /// </summary>
        public IssueType()
        {
            m_IssueTypeCode = string.Empty;
            m_IssueTypeDesc = string.Empty;
        }

        #endregion
    }
}
