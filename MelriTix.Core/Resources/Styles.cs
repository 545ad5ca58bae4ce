using MelriTix.Core.Controls;
using Xamarin.Forms;

namespace MelriTix.Core.Resources
{
    /// <summary>
    /// Text colours used from XAML through x:Static.
    /// </summary>
    public static class Styles
    {
        public static readonly Color _blackText = Color.FromHex("#DE000000");

        public static readonly Color _primary80 = Palette.PrimaryColor.MultiplyAlpha(0.8);
    }
}
