using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Label whose Text is an icon glyph from the icon font.
    /// </summary>
    public class FontIcon : Label
    {
        public FontIcon()
        {
        }
    }
}
