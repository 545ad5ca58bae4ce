/*
 * Code-behind for the tabbed contact page, which builds its view from compiled XAML when
 * constructed.
 */
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Contacts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedContactPage
    {
        public TabbedContactPage()
        {
            InitializeComponent();
        }
    }
}
