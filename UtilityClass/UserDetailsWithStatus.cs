namespace UtilityClass
{
    /// <summary>
    /// The RFI form's values saved by LocalDataXml when creating an RFI failed, so they can be
    /// offered again.
    /// </summary>
    public class UserDetailsWithStatus
    {
        public Project project { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Answer { get; set; }
        public string Flowstatus { get; set; }
        public string DueDate { get; set; }
        public IssueStatus RFIStatus { get; set; }
        public IssueResponsibility RFIResp { get; set; }

        /// <summary>
        /// Every object member starts as an empty object, so LocalDataXml can write through them.
        /// </summary>
        public UserDetailsWithStatus()
        {
            project = new Project();
            RFIStatus = new IssueStatus();
            RFIResp = new IssueResponsibility();
        }
    }
}
