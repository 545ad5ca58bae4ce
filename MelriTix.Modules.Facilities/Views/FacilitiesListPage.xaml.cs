/*
 * Builds the facility list page's toolbar once the page appears, and only when its bound view
 * model allows filtering. UpdateToolbarItems loads the view model's reference list first, then
 * adds toolbar items whose commands bind by name to the view model through the page's
 * BindingContext. On Android it adds a map icon plus one overflow menu entry for all facilities
 * and one per facility type. Other platforms get the map icon and a single list icon instead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MelriTix.Core.Extensions;
using MelriTix.Modules.Facilities.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Facilities.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacilitiesListPage : ContentPage
    {
        /// <summary>
        /// Set before the first await, so a call made while the reference list loads finds it true;
        /// nothing clears it, so later calls return at once.
        /// </summary>
        private bool _toolbarItemsRequested;

        public FacilitiesListPage()
        {
            try
            {
                // Errors from loading the XAML are printed and swallowed, so the page is still
                // created, possibly without its XAML content.
                InitializeComponent();
            }
            catch (Exception e)
            {
                e.Print();
            }
        }

        protected override async void OnAppearing()
        {
            FacilitiesListPageViewModel vm = BindingContext as FacilitiesListPageViewModel;
            // With any other binding context, or with filtering off, no toolbar items are added.
            if (vm != null && vm.Options.AllowFiltering)
            {
                await UpdateToolbarItems();
            }
        }


        public async Task UpdateToolbarItems()
        {

            // The page keeps its toolbar items across appearances, so this guard stops a second
            // OnAppearing, also one while the reference list is still loading, from adding a
            // duplicate set; once items exist the reference list is not reloaded either.
            if (ToolbarItems.Any() || _toolbarItemsRequested) return;
            _toolbarItemsRequested = true;
            FacilitiesListPageViewModel vm = BindingContext as FacilitiesListPageViewModel;
            // Must finish before the Android branch reads FacilityTypes.
            await vm.UpdateReferenceList();

            if (Device.OS == TargetPlatform.Android)
            {
                ToolbarItem showMapToolbar = new ToolbarItem { AutomationId = "FacilityShowMapAId", Icon = "fa_map.png" };
                showMapToolbar.SetBinding(MenuItem.CommandProperty, new Binding("ShowMapCommand"));
                showMapToolbar.Order = ToolbarItemOrder.Default;
                ToolbarItems.Add(showMapToolbar);

                // Sets no CommandParameter, so FilterFacilitiesCommand gets null for this entry,
                // while per-type entries pass their own text.
                ToolbarItem AllFacilityToolbar = new ToolbarItem { AutomationId = "FacilityListFilterAId", Text = "All Facilities" };
                AllFacilityToolbar.SetBinding(MenuItem.CommandProperty, new Binding("FilterFacilitiesCommand"));
                AllFacilityToolbar.Order = ToolbarItemOrder.Secondary;
                ToolbarItems.Add(AllFacilityToolbar);

                // For example, three facility types give five Android items: the map icon plus
                // four secondary entries.
                foreach (var item in vm.FacilityTypes)
                {
                    ToolbarItem toolbarItem = new ToolbarItem { Text = item.Value, Order = ToolbarItemOrder.Secondary };
                    toolbarItem.CommandParameter = item.Value;
                    toolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("FilterFacilitiesCommand"));
                    ToolbarItems.Add(toolbarItem);
                }

            }
            else
            {
				ToolbarItem showMapToolbar = new ToolbarItem { AutomationId = "FacilityShowMapAId", Icon = "fa_map.png" };
				showMapToolbar.SetBinding(MenuItem.CommandProperty, new Binding("ShowMapCommand"));
				showMapToolbar.Order = ToolbarItemOrder.Default;
				ToolbarItems.Add(showMapToolbar);

				// Replaces the per-type menu entries with one icon bound to
				// IOSFilterFacilitiesCommand.
				ToolbarItem IOSToolbar = new ToolbarItem();
                IOSToolbar.SetBinding(MenuItem.CommandProperty, new Binding("IOSFilterFacilitiesCommand"));
                IOSToolbar.Order = ToolbarItemOrder.Primary;
                IOSToolbar.Icon = "list.png";
                ToolbarItems.Add(IOSToolbar);
            }
        }
    }
}
