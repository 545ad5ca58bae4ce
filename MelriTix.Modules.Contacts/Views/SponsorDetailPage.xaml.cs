/*
 * Code-behind for the sponsor detail page, whose constructor builds the view from compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Contacts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SponsorDetailPage
    {
        public SponsorDetailPage()
        {
            InitializeComponent();
        }
    }
}
