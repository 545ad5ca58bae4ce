/*
 * Xamarin.Forms page that, when Prism navigates to it, replaces its title with a "title"
 * navigation parameter if one is given.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MelriTix.Modules.Libraries.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceholderPage : ContentPage, INavigatingAware
    {
        public PlaceholderPage()
        {
            InitializeComponent();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {            
            var title = (string)parameters["title"];
            // A null, empty or whitespace title is skipped, so the page keeps its existing title.
            if (!string.IsNullOrWhiteSpace(title))
            {
                this.Title = title;
            }            
        }
    }
}
