/*
 * Builds a bound map into facilitiesLayout the first time the page appears, starting near the
 * stored user location. Its pins, centre, selected pin and pin and callout commands are bound to
 * the view model. A PropertyChanged handler then moves the map toward the view model's MapPosition
 * until the visible centre is less than 2 away. After that, mapSpanInitilised stops any further
 * adjustment.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MelriTix.Core.Controls;
using MelriTix.Core.Services.Location;
using MelriTix.Core.Settings;
using MelriTix.Modules.Facilities.ViewModels;

namespace MelriTix.Modules.Facilities.Views
{
    public partial class FacilityMapPage : ContentPage
    {
        /// <summary>
        /// The PropertyChanged handler in LoadMap checks this flag and stops recentring once it is
        /// true; it notifies only when the value actually changes.
        /// </summary>
        public bool mapSpanInitilised
        {
            get => _mapSpanInitilised;
            set
            {
                if (_mapSpanInitilised == value)
                    return;

                _mapSpanInitilised = value;
                OnPropertyChanged();
            }
        }
        private bool _mapSpanInitilised;

        public FacilityMapPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadMap();
        }

        void LoadMap()
        {
            var vm = BindingContext as FacilityMapPageViewModel;

            // OnAppearing runs on every appearance, so an existing child means the map was already
            // built and a second one is not added.
            if (facilitiesLayout.Children.Count >= 1)
                return;

            var customMap = new PelrivikCustomMap
            {
                IsShowingUser = true,
                HasZoomEnabled = true,
                IsRegionChangeAnimated =  true,
                MapCenter = SheshaSettings.UserLocation,
                MapRegion = MapSpan.FromCenterAndRadius(SheshaSettings.UserLocation, Distance.FromMeters(10))
            };

            var newPosition = customMap.MapCenter;
            int zoom = 18;
            // With zoom 18, delta = 360 / 2^18 = 360 / 262144 ≈ 0.00137 degrees, used as both the
            // latitude and longitude span.
            double delta = 360 / Math.Pow(2, zoom);

            customMap.MoveToRegion(new MapSpan(newPosition, delta, delta));

            customMap.SetBinding(PelrivikCustomMap.CustomPinsProperty, "Pins");
            customMap.SetBinding(PelrivikCustomMap.MapCenterProperty, "MapCenter");
            customMap.SetBinding(PelrivikCustomMap.PinSelectedCommandProperty, "PinSelectedCommand");
            customMap.SetBinding(PelrivikCustomMap.SelectedPinProperty, "SelectedPin");
            customMap.SetBinding(PelrivikCustomMap.CalloutClickedCommandProperty, "CalloutClickedCommand");
            facilitiesLayout.Children.Add(customMap);

            customMap.PropertyChanged += (sender, e) =>
            {
                // Once the map has been centred, later property changes, such as the user panning,
                // leave the region alone.
                if (mapSpanInitilised)
                    return;

                var map = (PelrivikCustomMap)sender;

                if (map.VisibleRegion != null && vm?.MapPosition != null)
                {
                    var distanceKm = map.VisibleRegion.Center.DistanceTo(vm.MapPosition);

                    // A centre 2 or more away triggers a move to a 10 km radius around the view
                    // model's position.
                    if (distanceKm > 2)
                    {
                        map.MoveToRegion(MapSpan.FromCenterAndRadius(vm.MapPosition, Distance.FromKilometers(10)));
                    }

                    // Distance is measured again after the move; if VisibleRegion has not caught
                    // up yet, the flag stays false and a later property change retries.
                    distanceKm = map.VisibleRegion.Center.DistanceTo(vm.MapPosition);

                    if (distanceKm < 2)
                    {
                        mapSpanInitilised = true;
                    }
                }
            };
        }
    }
}
