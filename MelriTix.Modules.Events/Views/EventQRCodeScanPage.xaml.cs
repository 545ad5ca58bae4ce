/*
 * Code-behind for a page compiled from XAML at build time, whose constructor only loads its
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Events.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventQRCodeScanPage : ContentPage
    {
        public EventQRCodeScanPage()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// The override has an empty body and does not call base.OnAppearing.
        /// </summary>
        protected override void OnAppearing()
        {
            
        }              
    }
}
