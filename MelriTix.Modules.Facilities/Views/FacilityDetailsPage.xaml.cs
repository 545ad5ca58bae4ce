/*
 * Code-behind for a facility details page that, each time it appears, checks location permission,
 * shows the actions the view model's options allow and rebuilds the map. On iOS these actions
 * become toolbar items bound by name to view model commands; on other platforms, existing floating
 * buttons are shown or hidden instead. The map is recreated on every appearance and cleared on
 * disappearance, so one map instance lives per visit. A listener on the map pulls the view back
 * when its visible center drifts too far from the facility.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.AppModel;

using MelriTix.Modules.Facilities.ViewModels;

using MelriTix.Core.Controls;

using MelriTix.Core.Extensions;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using Plugin.Permissions.Abstractions;
using MelriTix.Core.ViewModels;

namespace MelriTix.Modules.Facilities.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FacilityDetailsPage : ContentPage
	{
        /// <summary>
        /// Replaced by each LoadMap call; the page keeps no earlier instance.
        /// </summary>
        PelrivikCustomMap _map;
        /// <summary>
        /// Guards against a second OnAppearing running while the first is still awaiting the
        /// permission check; it is reset in the finally block.
        /// </summary>
        bool IsAppearing;

        public FacilityDetailsPage ()
		{
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                // Construction failures are only printed, so the page may still be created without
                // its XAML controls.
                e.Print();
            }

		}

        protected override async void OnAppearing()
        {
            try
            {
                if (IsAppearing)
                    return;

                IsAppearing = true;

                base.OnAppearing();

                if (BindingContext is PrismBaseViewModel vm)
                {
                    // If permission is refused, the page leaves and none of the toolbar or map
                    // setup runs.
                    var allowed = await vm.CheckLocationPermissions(Permission.Location);
                    if (!allowed)
                    {
                        await vm.NavigateBack();
                        return;
                    }
                }

                // Toolbar buttons are built only while the toolbar holds at most one item, which
                // limits repeated additions on later appearances.
                if (BindingContext is FacilityDetailsPageViewModel viewModel
                    && ToolbarItems.Count <= 1)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (viewModel.Options.AllowTakingPictures)
                        {
                            var cameraToolbarItem = new ToolbarItem
                            {
                                Icon = "fa_camera.png",
                                Order = ToolbarItemOrder.Primary
                            };
                            // Bound by command name, so the property must exist on the page's
                            // binding context.
                            cameraToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("CameraTappedCommand"));
                            ToolbarItems.Add(cameraToolbarItem);
                        }

                        if (viewModel.Options.AllowComments)
                        {
                            var commentToolbarItem = new ToolbarItem
                            {
                                Icon = "fa_comment.png",
                                Order = ToolbarItemOrder.Primary
                            };
                            commentToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("CommentCommand"));
                            ToolbarItems.Add(commentToolbarItem);
                        }

                        if (viewModel.Options.AllowRating)
                        {
                            var starToolbarItem = new ToolbarItem
                            {
                                Icon = "fa_star.png",
                                Order = ToolbarItemOrder.Primary
                            };
                            starToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("RateCommand"));
                            ToolbarItems.Add(starToolbarItem);
                        }
                    }
                    else
                    {
                        // On non-iOS platforms the floating buttons are declared in XAML and only
                        // their visibility follows the options.
                        RateFloatButton.IsVisible = viewModel.Options.AllowRating;
                        CameraFloatButton.IsVisible = viewModel.Options.AllowTakingPictures;
                        CommentFloatButton.IsVisible = viewModel.Options.AllowComments;
                    }
                }

                LoadMap();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
            finally
            {
                // Runs after early returns and exceptions too, so the guard never stays set.
                IsAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removes the previous map so the next appearance's LoadMap does not stack a second
            // one.
            if (FacilityMap != null)
                FacilityMap.Children.Clear();
        }

        void LoadMap()
        {
            _map = new PelrivikCustomMap
            {
                IsShowingUser = true,
                HasZoomEnabled = true,
                IsRegionChangeAnimated = true
            };
            // Pins, center, region and callout state come from the binding context by property
            // name.
            _map.SetBinding(PelrivikCustomMap.CustomPinsProperty, "Pins");
            _map.SetBinding(PelrivikCustomMap.MapCenterProperty, "MapCenter");
            _map.SetBinding(PelrivikCustomMap.MapRegionProperty, "MapRegion");
            _map.SetBinding(PelrivikCustomMap.DontShowCalloutProperty, "DontShowCallout");
            FacilityMap.Children.Add(_map);

            var vm = BindingContext as FacilityDetailsPageViewModel;
            // Runs on every map property change, not only on region changes. Example: if the
            // visible center ends up 3 km from the facility, 3 > 2, so the map moves to a 10 km
            // radius around the view model's MapPosition.
            _map.PropertyChanged += (sender, e) =>
            {
                var map = (Xamarin.Forms.Maps.Map)sender;
                // A facility without coordinates has no position to keep the map near.
                if (map.VisibleRegion != null && vm.MapPosition != null && vm.Facility.Latitude.HasValue && vm.Facility.Longitude.HasValue)
                {
                    var facilityLocation = new Location(vm.Facility.Latitude.Value, vm.Facility.Longitude.Value);
                    // The distance is measured from the facility's own coordinates, while the move
                    // uses MapPosition.
                    var travelledDistance = facilityLocation.CalculateDistance(map.VisibleRegion.Center.Latitude, map.VisibleRegion.Center.Longitude, DistanceUnits.Kilometers);

                    if (travelledDistance > 2)
                        map.MoveToRegion(MapSpan.FromCenterAndRadius(vm.MapPosition, Distance.FromKilometers(10)));
                }
            };
        }
    }
}
