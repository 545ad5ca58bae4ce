/*
 * Sets up the speaker details page: the rating button shows only on Android, and on iOS the
 * toolbar is replaced with a single add icon bound to the view model's RateCommand.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Events.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class SpeakerDetailsPage : ContentPage
    {
        public SpeakerDetailsPage()
        {
            InitializeComponent();

            eventRatingButton.IsVisible = Device.RuntimePlatform == "Android";

            if (Device.RuntimePlatform == "iOS")
            {
                ToolbarItems.Clear();
                ToolbarItem rateItem = new ToolbarItem()
                {
                    Icon = "add.png"
                };
                rateItem.SetBinding(MenuItem.CommandProperty, "RateCommand");
                ToolbarItems.Add(rateItem);
            }
        }
    }
}
