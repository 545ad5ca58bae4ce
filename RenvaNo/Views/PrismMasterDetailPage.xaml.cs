using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaNo.Views
{
    /// <summary>
    /// A simple page class to help debug/test the Prism navigation.
    /// </summary>
    public partial class PrismMasterDetailPage : MasterDetailPage
    {
        public PrismMasterDetailPage()
        {
            // Builds the menu, whose button binds to the autowired view model's NavigateCommand.
            InitializeComponent();
        }
    }

}
