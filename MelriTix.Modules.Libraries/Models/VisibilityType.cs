namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Who may see a library content.
    /// </summary>
    public enum VisibilityType
    {
        Public = 1
    }
}
