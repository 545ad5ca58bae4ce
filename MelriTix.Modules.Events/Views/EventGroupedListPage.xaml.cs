/*
 * Code-behind for an event list page that filters as the user types into a search bar. Each text
 * change copies the bound view model's Events, narrows them by presenter name or description, and
 * assigns the result straight to the list view's ItemsSource. It also sets the view model's
 * HasNoEvents to match. Tapped rows are deselected on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriTix.Modules.Events.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Events.Views
{
    public partial class EventGroupedListPage : ContentPage
    {
        public EventGroupedListPage()
        {
            InitializeComponent();
        }

        void OnEventSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again; it waits for the tap
            // command, which reads the selected event.
            Device.BeginInvokeOnMainThread(() => eventListView.SelectedItem = null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void SearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            eventListView.IsRefreshing = true;
            // BindingContext must be an EventGroupedListPageViewModel, or this is null and the
            // next line throws.
            var viewModel = this.BindingContext as MelriTix.Modules.Events.ViewModels.EventGroupedListPageViewModel;
            var events = viewModel.Events != null ? viewModel.Events.ToList() : new List<Event>();
            // Matching ignores case: the keyword and both fields are lowercased, so typing "Jazz"
            // matches a presenter named "jazz trio".
            var keyword = e.NewTextValue == null ? "" : e.NewTextValue.ToLower();
            if (!String.IsNullOrWhiteSpace(keyword))
            {
                try
                {
                    var eventFiltered = events.Where(x => x.PresenterName.ToLower().Contains(keyword) || x.PresenterDescription.ToLower().Contains(keyword)).ToList();
                    if (eventFiltered.Count() > 0)
                    {
                        viewModel.HasNoEvents = false;
                        eventListView.ItemsSource = eventFiltered;
                    } else
                    {
                        eventListView.ItemsSource = new List<Event>();
                        viewModel.HasNoEvents = true;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                // An empty or whitespace-only search restores the full list and flags emptiness
                // only when the view model holds no events.
                viewModel.HasNoEvents = !events.Any();
                eventListView.ItemsSource = events;
            }
            eventListView.IsRefreshing = false;
        }
    }
}
