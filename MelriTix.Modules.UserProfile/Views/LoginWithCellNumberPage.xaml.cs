using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.UserProfile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginWithCellNumberPage : ContentPage
    {
        public LoginWithCellNumberPage()
        {
            InitializeComponent();
        }
    }
}
