using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views.Templates
{
    /// <summary>
    /// Row of a web page library item: Name and Description.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPageContentView : ViewCell
    {
        public WebPageContentView()
        {
            InitializeComponent();
        }
    }
}
