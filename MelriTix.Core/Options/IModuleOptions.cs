namespace MelriTix.Core.Options
{
    /// <summary>
    /// Marks a module's options.
    /// </summary>
    public interface IModuleOptions
    {
    }
}
