/*
 * Holds one contact of a server project as thirteen string properties, all null until set: the
 * project id, contact code, name parts, email, PMRoleCode, and the Partn codes and name. It has no
 * behaviour and only carries the values.
 */
namespace UtilityClass
{
    /// <summary>
    /// A contact of a project, as the server lists it.
    /// </summary>
    public class ProjectContact
    {
        public string ProjectId { get; set; }
        public string ContactCode { get; set; }
        public string PrefixName { get; set; }
        public string PMRoleCode { get; set; }
        public string Email { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string PartnCode { get; set; }
        public string AbbrevPartnCode { get; set; }
        public string ContactName { get; set; }
        public string FirstName { get; set; }
        public string PartnTypeCode { get; set; }
        public string PartnName { get; set; }
    }
}
