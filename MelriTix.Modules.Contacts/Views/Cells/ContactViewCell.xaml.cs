/*
 * Code-behind for a contact cell whose layout comes from compiled XAML, loaded on construction.
 */
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Contacts.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactViewCell
    {
        public ContactViewCell()
        {
            InitializeComponent();
        }
    }
}
