/*
 * Code-behind for the nominees list content page; its constructor only loads the layout from XAML
 * compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Contacts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NomineesListPage : ContentPage
    {
        public NomineesListPage()
        {
            InitializeComponent();
        }
    }
}
