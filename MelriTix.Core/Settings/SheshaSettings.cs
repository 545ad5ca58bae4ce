namespace MelriTix.Core.Settings
{
    /// <summary>
    /// The settings under their other name: every member is LorverelSettings' own static member, so
    /// both names read and write the same stored values.
    /// </summary>
    public class SheshaSettings : LorverelSettings
    {
    }
}
