/*
 * Backs the event categories screen. Each time the screen is navigated to, it loads the full event
 * list from the events service, fills the Events collection and counts events per category, or
 * shows an empty state when there are none. Four commands navigate onward: three open the events
 * list page, two of them with a category marker parameter, and item tap opens the details page for
 * SelectedEvent. Every property setter returns early when the value is unchanged, so change
 * notifications fire only on real changes.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.Options;
using MelriTix.Modules.Events.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelriTix.Modules.Events.ViewModels
{
    public class EventCategoriesPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private IEventsService _eventsService;

        private bool hasNoEvents;
        private int allEventsCount;
        private ObservableCollection<Event> events;
        private DelegateCommand itemTappedCommand;
        private Event selectedEvent;
        private DelegateCommand conferencesCommand;
        private DelegateCommand teamBuildingCommand;
        private DelegateCommand allEventsCommand;
        private int teamBuildingCount;
        private int conferenceCount;

        public bool HasNoEvents { get => hasNoEvents; set { if (hasNoEvents == value) return; hasNoEvents = value; OnPropertyChanged(nameof(HasNoEvents)); } }
        public int AllEventsCount { get => allEventsCount; set { if (allEventsCount == value) return; allEventsCount = value; OnPropertyChanged(nameof(AllEventsCount)); } }
        public ObservableCollection<Event> Events { get => events; set { if (Equals(events, value)) return; events = value; OnPropertyChanged(nameof(Events)); } }
        public DelegateCommand ItemTappedCommand { get => itemTappedCommand; set { if (Equals(itemTappedCommand, value)) return; itemTappedCommand = value; OnPropertyChanged(nameof(ItemTappedCommand)); } }
        public Event SelectedEvent { get => selectedEvent; set { if (Equals(selectedEvent, value)) return; selectedEvent = value; OnPropertyChanged(nameof(SelectedEvent)); } }
        public DelegateCommand ConferencesCommand { get => conferencesCommand; set { if (Equals(conferencesCommand, value)) return; conferencesCommand = value; OnPropertyChanged(nameof(ConferencesCommand)); } }
        public DelegateCommand TeamBuildingCommand { get => teamBuildingCommand; set { if (Equals(teamBuildingCommand, value)) return; teamBuildingCommand = value; OnPropertyChanged(nameof(TeamBuildingCommand)); } }
        public DelegateCommand AllEventsCommand { get => allEventsCommand; set { if (Equals(allEventsCommand, value)) return; allEventsCommand = value; OnPropertyChanged(nameof(AllEventsCommand)); } }
        public int TeamBuildingCount { get => teamBuildingCount; set { if (teamBuildingCount == value) return; teamBuildingCount = value; OnPropertyChanged(nameof(TeamBuildingCount)); } }
        public int ConferenceCount { get => conferenceCount; set { if (conferenceCount == value) return; conferenceCount = value; OnPropertyChanged(nameof(ConferenceCount)); } }

        /// <summary>
        /// The commands are created once here, and the service is kept for the load that runs in
        /// OnNavigatingTo.
        /// </summary>
        public EventCategoriesPageViewModel(IEventModuleConfiguration options, IEventsService service, INavigationService navigationService) : base(navigationService)
        {
            _eventsService = (EventsService)service;
            ConferencesCommand = new DelegateCommand(OnConferencesCommand);
            TeamBuildingCommand = new DelegateCommand(OnTeamBuildingCommand);
            ItemTappedCommand = new DelegateCommand(OnItemTapped);
            AllEventsCommand = new DelegateCommand(OnAllEventsCommand);
        }

        /// <summary>
        /// Opens the list page with no parameters, unlike the two category commands below.
        /// </summary>
        private async void OnAllEventsCommand()
        {
            await _navigationService.NavigateAsync("EventsListPage");
        }

        /// <summary>
        /// The tapped event is passed under the key "item".
        /// </summary>
        private async void OnItemTapped()
        {
            // The loading indicator stays up while navigation to the details page runs, and it is
            // disposed only after NavigateAsync completes.
            var loading = UserDialogs.Instance.Loading(null, null, null, true, default(MaskType?));
            var navparams = new NavigationParameters();
            navparams.Add("item",SelectedEvent);
            await _navigationService.NavigateAsync("EventDetailsPage", navparams);
            loading.Dispose();
        }

        /// <summary>
        /// The parameter key and value are both "teamBuilding". The conference command does the
        /// same with "conference".
        /// </summary>
        private async void OnTeamBuildingCommand()
        {
            var navparams = new NavigationParameters();
            navparams.Add("teamBuilding", "teamBuilding");
            await _navigationService.NavigateAsync("EventsListPage", navparams);
        }

        private async void OnConferencesCommand()
        {
            var navparams = new NavigationParameters();
            navparams.Add("conference", "conference");
            await _navigationService.NavigateAsync("EventsListPage", navparams);
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // A "title" parameter from the caller overrides the default heading.
            Title = parameters.ContainsKey("title") ? parameters["title"].ToString() : "Event Categories";
            // The first callback handles the loaded list. On failure, the second callback shows
            // the empty state only if no list was loaded before, so an earlier list stays visible.
            _eventsService.GetFullList().Subscribe((IEnumerable<Event> events) =>
            {
                // A null result counts as no events.
                if (events == null || events.Count() == 0)
                {
                    // Events and the counts keep whatever an earlier load set; they are not
                    // cleared here.
                    this.HasNoEvents = true;
                }
                else
                {
                    this.Events = new ObservableCollection<Event>(events);
                    this.HasNoEvents = false;
                    // Counts compare EventCategory with EventType values. For example, 4
                    // conferences, 3 team-building and 2 other events give ConferenceCount 4,
                    // TeamBuildingCount 3 and AllEventsCount 7. Other categories stay in Events
                    // but are left out of the total.
                    ConferenceCount = events.Where(e => e.EventCategory == (int)EventType.Conferences).Count();
                    TeamBuildingCount = events.Where(e => e.EventCategory == (int)EventType.TeamBuilding).Count();
                    AllEventsCount = TeamBuildingCount + ConferenceCount;
                }
            }, ex => HasNoEvents = Events == null);            
        }
    }
}
