/*
 * Holds the identifiers and titles of a server issue or RFI for one saved viewpoint, with the item
 * kind fixed at construction. It also holds the shared folder names, name separators, object codes
 * and messages used in viewpoint handling. Instances are plain property bags; the constructor sets
 * every string to empty rather than null.
 */
namespace UtilityClass
{
    /// <summary>
    /// The server record of an issue or RFI that a saved viewpoint is linked to.
    /// </summary>
    public class PMItem
    {
        /// <summary>
        /// DMISSUE and PMRFI are the server's object codes for Issue and RFI: the same kinds under
        /// their other names.
        /// </summary>
        public enum SylaRoPmItemType
        {
            /// <summary>
            /// Issue is 0 and RFI is 1; DMISSUE and PMRFI reuse those values, so parsing either
            /// name gives the same member and comparisons treat the pairs alike.
            /// </summary>
            Issue,
            RFI,
            Viewpoint,
            DMISSUE = Issue,
            PMRFI = RFI
        }

        #region Constants
        /// <summary>
        /// Read from ConfigurationHandler once, when PMItem is first used. The navigate codes below
        /// are const, which requires the ConfigurationHandler codes to be constants too.
        /// </summary>
        public static readonly string SylaRo_ISSUES_FOLDERNAME = ConfigurationHandler.ISSUE_FOLDER_NAME;
        public static readonly string SylaRo_RFIS_FOLDERNAME = ConfigurationHandler.RFI_FOLDER_NAME;
        // Viewpoints are named "Descid- Title [TempPMObjId]"; the object id stands between these.
        public const string RFISYSPKLONGHASH_FIRSTSEPARATOR = "[";
        /// <summary>
        /// Closes the object id. For Descid "D1", title "Pump" and id "42", the name is "D1- Pump
        /// [42]".
        /// </summary>
        public const string RFISYSPKLONGHASH_SECONDSEPARATOR = "]";
        public const string ISSUE_NAVIGATE_PART1 = ConfigurationHandler.ISSUE_OBJECT_CODE;
        public const string RFI_NAVIGATE_PART1 = ConfigurationHandler.RFI_OBJECT_CODE;
        public const string NOCORRESPONDING_SYLARO_ITEM_MSGTEXT = "The selected viewpoint has no corresponding SylaRo issue or RFI.";
        public const string SELECTCORRECTVIEWPOINT_MSGTEXT = "Please select a viewpoint saved in the SylaRo Issues or SylaRo RFIs folder.";
        #endregion

        #region Private Variables
        private SylaRoPmItemType m_ItemType;
        private string m_IssueUniqueIdentifier;
        private string m_TempPMObjId;
        private string m_Descid;
        private string m_IssueTitle;
        private string m_RFIUUID;
        private string m_RFITitle;
        private string m_ObjCount;
        /// <summary>
        /// Not set by the constructor, so it starts false.
        /// </summary>
        private bool m_SuccessFlag;
        #endregion
        #region Public Properties
        public string IssueUniqueIdentifier
        {
            get { return m_IssueUniqueIdentifier; }
            set { m_IssueUniqueIdentifier = value; }
        }

        public string TempPMObjId
        {
            get { return m_TempPMObjId; }
            set { m_TempPMObjId = value; }
        }

        public string Descid
        {
            get { return m_Descid; }
            set { m_Descid = value; }
        }

        public string IssueTitle
        {
            get { return m_IssueTitle; }
            set { m_IssueTitle = value; }
        }

        public string RFIUUID
        {
            get { return m_RFIUUID; }
            set { m_RFIUUID = value; }
        }

        public string RFITitle
        {
            get { return m_RFITitle; }
            set { m_RFITitle = value; }
        }

        public string ObjCount
        {
            get { return m_ObjCount; }
            set { m_ObjCount = value; }
        }

        public bool SuccessFlag
        {
            get { return m_SuccessFlag; }
            set { m_SuccessFlag = value; }
        }
        #endregion
        #region C-Tor
        /// <summary>
        /// Every string starts empty, so readers can concatenate values or test their lengths
        /// without null checks; SuccessFlag stays false.
        /// </summary>
        public PMItem(SylaRoPmItemType itemType)
        {
            m_ItemType = itemType;
            m_IssueUniqueIdentifier = string.Empty;
            m_TempPMObjId = string.Empty;
            m_Descid = string.Empty;
            m_IssueTitle = string.Empty;
            m_RFIUUID = string.Empty;
            m_RFITitle = string.Empty;
            m_ObjCount = string.Empty;
        }
        #endregion
    }
}
