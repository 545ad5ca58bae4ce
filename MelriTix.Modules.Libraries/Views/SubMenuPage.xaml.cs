/*
 * A content page whose UI comes entirely from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views {
    public partial class SubMenuPage : ContentPage {
        public SubMenuPage() {
            InitializeComponent();
        }
    }
}
