namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Kind of user recorded in a download audit.
    /// </summary>
    public enum TargetFlags
    {
        Employee = 1,
        ExternalUser = 2
    }
}
