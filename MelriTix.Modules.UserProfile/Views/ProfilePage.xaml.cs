using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.UserProfile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }
    }
}
