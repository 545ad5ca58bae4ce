/*
 * Code-behind for the attendee connect page. It shows the current user's own connect QR code and
 * puts the scan action in a different place on each platform. On Android the in-page scanButton is
 * shown. On iOS that button is hidden, and the toolbar is replaced by a single icon bound to the
 * view model's ScanQRCodeCommand. The QR code is created once, the first time the page appears,
 * and its text is what the view model's scan handler parses on another device.
 */
using MelriTix.Core.Settings;
using MelriTix.Modules.Contacts.ViewModels;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace MelriTix.Modules.Contacts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendeeConnectPage : ContentPage
    {
        public AttendeeConnectPage()
        {
            InitializeComponent();
            scanButton.IsVisible = Device.RuntimePlatform == Device.Android;

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Clearing first removes any toolbar items declared in XAML, so the scan icon is
                // the only one left on iOS.
                ToolbarItems.Clear();
                ToolbarItem scanCodeButton = new ToolbarItem
                {
                    Icon = "qrcodepic.png"
                };

                scanCodeButton.SetBinding(MenuItem.CommandProperty, new Binding(nameof(AttendeeConnectPageViewModel.ScanQRCodeCommand)));

                ToolbarItems.Add(scanCodeButton);
            }
        }

        protected override void OnAppearing()
        {
            // This guard stops a second barcode being added each time the page reappears. It also
            // means the user id is read only once.
            if (!barcodeStackLayout.Children.Any())
            {
                var barcode = new ZXingBarcodeImageView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                barcode.BackgroundColor = Color.White;
                barcode.BarcodeFormat = BarcodeFormat.QR_CODE;
                barcode.BarcodeOptions.Width = 400;
                barcode.BarcodeOptions.Height = 400;
                barcode.BarcodeOptions.Margin = 0;
                // The scan handler takes the text after the last '=', so UserId must stay the
                // final parameter.
                barcode.BarcodeValue = $"exampleco.eventapp:Contacts?action=Connect&UserId={SheshaSettings.GetUserInfo().UserId}";

                barcodeStackLayout.Children.Add(barcode);
            }
        }
    }
}
