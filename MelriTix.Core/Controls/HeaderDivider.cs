using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Thin line under a section heading.
    /// </summary>
    public class HeaderDivider : BoxView
    {
        public HeaderDivider()
        {
            HeightRequest = 1;
            Color = Color.LightGray;
        }
    }
}
