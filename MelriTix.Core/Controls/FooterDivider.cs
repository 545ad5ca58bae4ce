using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Thin line closing a section.
    /// </summary>
    public class FooterDivider : BoxView
    {
        public FooterDivider()
        {
            HeightRequest = 1;
            Color = Color.LightGray;
        }
    }
}
