/*
 * Shows an event's details with a map that is rebuilt each time the page appears, but only after
 * location permission is granted. The constructor adapts the rating control per platform.
 * OnAppearing checks permission and then calls LoadMap, which creates a custom map bound to the
 * view model's centre, region, pins and callout command. A handler on the map keeps the view near
 * the event by moving it back when the visible centre drifts too far.
 */
using FFImageLoading.Forms;
using Plugin.Permissions.Abstractions;
using MelriTix.Core.Controls;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Events.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Events.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class EventDetailsPage : ContentPage
    {
        public EventDetailsPage()
        {
            InitializeComponent();

            // Android shows the in-page rating button. iOS instead replaces all toolbar items with
            // one add icon bound to RateCommand.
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

        protected override async void OnAppearing()
        {            

            if (BindingContext is PrismBaseViewModel vm)
            {
                // Without permission the page navigates back and no map is built.
                var allowed = await vm.CheckLocationPermissions(Permission.Location);
                if (!allowed)
                {
                    await vm.NavigateBack();
                    return;
                }
            }

            LoadMap();           
            
        }

        private void LoadMap()
        {
            // Clearing first stops a second map from being added each time the page reappears.
            mapView.Children.Clear();
            var map = new PelrivikCustomMap
            {
                IsShowingUser = true,
                HasZoomEnabled = true,
                IsRegionChangeAnimated = true,
                UseMapCenterAsCustomPin = true
            };
            map.SetBinding(PelrivikCustomMap.MapCenterProperty, "MapCenter", BindingMode.Default, null);
            map.SetBinding(PelrivikCustomMap.MapRegionProperty, "MapRegion", BindingMode.Default, null);
            map.SetBinding(PelrivikCustomMap.CustomPinsProperty, "Pins", BindingMode.Default, null);
            map.SetBinding(PelrivikCustomMap.CalloutClickedCommandProperty, "CalloutClickedCommand", BindingMode.Default, null);

            mapView.Children.Add(map);

            var vm = (BindingContext as EventDetailsPageViewModel);

            // Runs on every map property change. Once a region is visible, it measures the
            // distance from the event pin to the region centre and, beyond 2 km, moves back to
            // MapPosition with a 10 km radius. For example, panning 5 km away moves the view back.
            map.PropertyChanged += (sender, e) =>
            {
                var m = (Xamarin.Forms.Maps.Map)sender;

                if (m.VisibleRegion != null)
                {
                    var to = new Location(vm.EventPin.Latitude, vm.EventPin.Longitude);
                    var distance = Xamarin.Essentials.LocationExtensions.CalculateDistance(to,
                           m.VisibleRegion.Center.Latitude, m.VisibleRegion.Center.Longitude, DistanceUnits.Kilometers);

                    if (distance > 2)
                        m.MoveToRegion(MapSpan.FromCenterAndRadius(vm.MapPosition, Xamarin.Forms.Maps.Distance.FromKilometers(10)));
                }

            };
        }
    }
}
