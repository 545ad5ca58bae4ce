/*
 * A Xamarin.Forms page whose constructor only builds the layout that InitializeComponent defines.
 */
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.Views
{
    public partial class AudioPage : ContentPage
    {
        public AudioPage() => InitializeComponent();
    }
}
