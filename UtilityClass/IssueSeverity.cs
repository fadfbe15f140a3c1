/*
 * Holds an issue severity as code, level, priority description and severity description strings,
 * with Text giving the severity description for display.
 */
namespace UtilityClass
{
    public class IssueSeverity
    {          

        #region Private Variables

        private string m_IssueSeverityCode;

        private string m_IssueSeverityLevel;

        private string m_IssueProiorityDesc;

        private string m_IssueSeverityDesc;

        #endregion

        #region Public Properities

        public string IssueSeverityCode
        {
            get { return m_IssueSeverityCode; }
            set { m_IssueSeverityCode = value; }
        }

        public string IssueSeverityLevel
        {
            get { return m_IssueSeverityLevel; }
            set { m_IssueSeverityLevel = value; }
        }

        public string IssueProiorityDesc
        {
            get { return m_IssueProiorityDesc; }
            set { m_IssueProiorityDesc = value; }
        }
        
        public string IssueSeverityDesc
        {
            get { return m_IssueSeverityDesc; }
            set { m_IssueSeverityDesc = value; }
        }


        /// <summary>
        /// Returns the description rather than the code, so two severities with the same
        /// description show the same text.
        /// </summary>
        public string Text
        {
            get
            {
                return m_IssueSeverityDesc;
            }

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Only the code and the severity description count, so a record with both set is not empty
        /// even if the level and priority description are blank.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(m_IssueSeverityCode)
                   || string.IsNullOrEmpty(m_IssueSeverityDesc))
                return true;
            else
                return false;
        }

        #endregion

        #region C-Tor

        /// <summary>
        /// All four strings start as string.Empty, so a new instance reports IsEmpty as true and
        /// Text returns an empty string.
        /// </summary>
        public IssueSeverity()
        {
            m_IssueSeverityCode = string.Empty;
            m_IssueSeverityLevel = string.Empty;
            m_IssueProiorityDesc = string.Empty;
            m_IssueSeverityDesc = string.Empty;
        }

        #endregion

    }
}
