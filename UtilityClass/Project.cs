namespace UtilityClass
{
    /// <summary>
    /// A server project, held as its id, name and code.
    /// </summary>
    public class Project
    {
        #region Private Variables
        private long m_ID;
        private string m_Name;
        private string m_ProjectCode;
        #endregion
        #region Public Properties
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string ProjectCode
        {
            get { return m_ProjectCode; }
            set { m_ProjectCode = value; }
        }

        /// <summary>
        /// Display text is the project code and the name, so a project rebuilt from its saved id,
        /// name and code shows the same text.
        /// </summary>
        public string Text
        {
            get
            {
                return m_ProjectCode + " - " + m_Name;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// True if either the code or the name is null or empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(m_ProjectCode)
                   || string.IsNullOrEmpty(m_Name))
                return true;
            else
                return false;
        }
        #endregion
        #region C-Tor
        /// <summary>
        /// Name and code start empty, so a new instance reports IsEmpty as true.
        /// </summary>
        public Project()
        {
            m_Name = string.Empty;
            m_ProjectCode = string.Empty;
        }

        public Project(long id, string name, string code)
        {
            m_ID = id;
            m_Name = name;
            m_ProjectCode = code;
        }
        #endregion
    }
}
