using Xamarin.Forms;

namespace MelriTix.Core.Controls.Views
{
    /// <summary>
    /// Audio player screen; its view model is ViewModels.AudioPageViewModel.
    /// </summary>
    public partial class AudioPage : ContentPage
    {
        public AudioPage()
        {
            InitializeComponent();
        }
    }
}
