using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// The app's brand colours, for code that sets colours directly (module and menu options).
    /// </summary>
    public static class Palette
    {
        public static Color PrimaryColor { get; } = Color.FromHex("#D71920");
    }
}
