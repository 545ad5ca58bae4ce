using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaNo.Views
{
    /// <summary>
    /// A simple page class to help debug/test the Prism navigation.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    public partial class PrismContentPage : ContentPage
    {
        public PrismContentPage()
        {
            // Loads the XAML; its AutowireViewModel setting makes Prism attach the view model.
            InitializeComponent();
        }
    }
}
