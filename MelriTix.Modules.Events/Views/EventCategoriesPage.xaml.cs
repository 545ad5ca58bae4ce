/*
 * Code-behind for a page whose only setup is loading its XAML layout in the constructor.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Events.Views
{
    public partial class EventCategoriesPage : ContentPage
    {
        public EventCategoriesPage()
        {
            InitializeComponent();
        }
    }
}
