using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views.Templates
{
    /// <summary>
    /// Row of a video library item: Name and Description.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoContentView : ViewCell
    {
        public VideoContentView()
        {
            InitializeComponent();
        }
    }
}
