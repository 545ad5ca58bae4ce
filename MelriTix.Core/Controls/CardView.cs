/*
 * A Frame with zero padding that, on iOS only, drops its shadow and makes its border and
 * background transparent.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    public class CardView : Frame    
    {
        public CardView() : base()
        {
            //Matches Android Material CardView.
            this.Padding = 0;
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.HasShadow = false;
                this.BorderColor = Color.Transparent;
                this.BackgroundColor = Color.Transparent;
            }
        }
    }
}
