namespace MelriTix.Core.Interfaces
{
    /// <summary>
    /// Retrieves the assembly version number
    /// </summary>
    public interface IVersionRetrievalService
    {
        string Version { get; }
    }
}
