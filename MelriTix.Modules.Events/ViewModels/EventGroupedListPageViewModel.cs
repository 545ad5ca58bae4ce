/*
 * Shows the active events as a list loaded from IEventsService.GetFullList, once on each
 * navigation to the page and again whenever RefreshCommand runs. Both paths drop inactive events
 * and order the rest by date, then start time. They publish the result through Events and the
 * static AllEvents, or set HasNoEvents when nothing is left. Tapping an item navigates to the
 * details page, passing SelectedEvent as the "item" parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.Options;
using MelriTix.Modules.Events.Services;

using System.Reactive.Linq;
using Acr.UserDialogs;

namespace MelriTix.Modules.Events.ViewModels
{
    public class EventGroupedListPageViewModel : PrismBaseViewModel, INavigatingAware
    {

        #region Properties
        private string listType;
        public string ListType
        {
            get => listType;
            set => SetProperty(ref listType, value);
        }

        private bool hasNoEvents;
        public bool HasNoEvents
        {
            get => hasNoEvents;
            set => SetProperty(ref hasNoEvents, value);
        }

        private IEnumerable<Event> events;
        public IEnumerable<Event> Events
        {
            get => events;
            set => SetProperty(ref events, value);
        }

        /// <summary>
        /// Static, so every instance of this view model shares it; each load that finds events
        /// replaces it with the latest ordered list.
        /// </summary>
        public static IEnumerable<Event> AllEvents { get; set; }

        private IEnumerable<EventListGroup<DateTime, Event>> groupedEvents;
        public IEnumerable<EventListGroup<DateTime, Event>> GroupedEvents
        {
            get => groupedEvents;
            set => SetProperty(ref groupedEvents, value);
        }

        private DelegateCommand itemTappedCommand;
        public DelegateCommand ItemTappedCommand
        {
            get => itemTappedCommand;
            set => SetProperty(ref itemTappedCommand, value);
        }

        private DelegateCommand refreshCommand;
        public DelegateCommand RefreshCommand
        {
            get => refreshCommand;
            set => SetProperty(ref refreshCommand, value);
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set => SetProperty(ref isRefreshing, value);
        }

        private Event selectedEvent;
        public Event SelectedEvent
        {
            get => selectedEvent;
            set => SetProperty(ref selectedEvent, value);
        }
        #endregion

        private readonly IEventsService _eventsService;


        public EventGroupedListPageViewModel(IEventModuleConfiguration options,
            IEventsService service,
            INavigationService navigationService)
            : base(navigationService)
        {
            // The service passed in must be an EventsService; any other IEventsService
            // implementation makes this cast throw.
            _eventsService = (EventsService)service;

            ItemTappedCommand = new DelegateCommand(OnItemTapped);

            Title = options.EventListOptions.Title;

            RefreshCommand = new DelegateCommand(OnRefreshing);
            
        }

        /// <summary>
        /// Runs for pull-to-refresh: IsRefreshing turns on here and is cleared on each result and
        /// on error, so the spinner stops whether or not the load works.
        /// </summary>
        public void OnRefreshing()
        {
            IsRefreshing = true;
            _eventsService.GetFullList().Subscribe(x =>
            {
                IsRefreshing = false;
                // Sorting by date and then re-sorting by StartTime leaves the list in start-time
                // order, with events whose InactiveFlag is true dropped; the date pass below then
                // puts it in date order.
                var events = x.ToList().OrderBy(e => e.EventDate).ToList().OrderBy(i => i.StartTime).Where(e => e.InactiveFlag != true).ToList();

                // When no active events remain, only HasNoEvents changes, so Events and AllEvents
                // keep whatever the last successful load put there.
                if (events?.Count() > 0)
                {
                    // A stable re-sort by date over the time-sorted list gives date then time
                    // order, e.g. (Mar 2 09:00, Mar 1 14:00, Mar 1 10:00) becomes (Mar 1 10:00,
                    // Mar 1 14:00, Mar 2 09:00). Events with no date come first.
                    Events = events.OrderBy(evnt => evnt.EventDate);
                    AllEvents = Events;
                    HasNoEvents = false;
                }
                else
                {
                    HasNoEvents = true;
                }
                IsRefreshing = false;
            }, ex => IsRefreshing = false);
        }

        /// <summary>
        /// Shows a loading dialog while navigating to SpeakerDetailsPage with SelectedEvent under
        /// the "item" key; the dialog closes once NavigateAsync completes.
        /// </summary>
        private async void OnItemTapped()
        {
            var loading = UserDialogs.Instance.Loading();
            var navparams = new NavigationParameters();
            navparams.Add("item", SelectedEvent);
            await _navigationService.NavigateAsync("SpeakerDetailsPage", navparams);
            loading.Dispose();
        }


        /// <summary>
        /// Loads the list afresh on each navigation to the page, with the same filtering and
        /// ordering as OnRefreshing but without touching IsRefreshing.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {

            base.OnNavigatingTo(parameters);

            //Set Title based on supplied Parameter if available
            Title = parameters.ContainsKey("title") ? parameters["title"].ToString() : Title;
            
            // A failing GetFullList, with no list to show, shows the empty state.
            _eventsService.GetFullList().Subscribe(x =>
            {
                var events = x.ToList().OrderBy(e => e.EventDate).ToList().OrderBy(i => i.StartTime).Where(e => e.InactiveFlag != true).ToList();
                if (events?.Count() > 0)
                {
                    Events = events.OrderBy(evnt => evnt.EventDate);
                    AllEvents = Events;
                    HasNoEvents = false;
                }
                else
                {
                    HasNoEvents = true;
                }
            }, ex => HasNoEvents = Events == null);

        }

    }
}
