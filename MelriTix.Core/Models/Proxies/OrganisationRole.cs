namespace MelriTix.Core.Models.Proxies
{
    /// <summary>
    /// A role the employee holds in the organisation.
    /// </summary>
    public class OrganisationRole
    {
        public string RoleName { get; set; }
        public long? RoleId { get; set; }
    }
}
