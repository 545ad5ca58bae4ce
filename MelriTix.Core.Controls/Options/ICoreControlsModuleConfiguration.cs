namespace MelriTix.Core.Controls.Options
{
    /// <summary>
    /// Configuration of the core controls module, registered by the app; it has no settings yet.
    /// </summary>
    public interface ICoreControlsModuleConfiguration
    {
    }
}
