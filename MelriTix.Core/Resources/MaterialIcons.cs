namespace MelriTix.Core.Resources
{
    /// <summary>
    /// Glyphs of the Material Design icon font, for IconView.Icon.
    /// </summary>
    public static class MaterialIcons
    {
        public const string AttachFile = "\ue226";
    }
}
