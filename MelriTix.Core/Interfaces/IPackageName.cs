namespace MelriTix.Core.Interfaces
{
    /// <summary>
    /// Get the package name programmatically.
    /// </summary>
    public interface IPackageName
    {
        string PackageName { get; }
    }
}
