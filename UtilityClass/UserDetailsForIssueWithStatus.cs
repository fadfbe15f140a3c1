namespace UtilityClass
{
    /// <summary>
    /// The issue form's values saved by LocalDataXml when creating an issue failed, so they can be
    /// offered again.
    /// </summary>
    public class UserDetailsForIssueWithStatus
    {
        public Project project { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Flowstatus { get; set; }
        public IssueSeverity IssueSeverity { get; set; }
        public IssueStatus IssueStatus { get; set; }
        public IssueType IssueType { get; set; }
        public IssueResponsibility IssueResp { get; set; }

        /// <summary>
        /// Every object member starts as an empty object, so LocalDataXml can write through them.
        /// </summary>
        public UserDetailsForIssueWithStatus()
        {
            project = new Project();
            IssueSeverity = new IssueSeverity();
            IssueStatus = new IssueStatus();
            IssueType = new IssueType();
            IssueResp = new IssueResponsibility();
        }
    }
}
