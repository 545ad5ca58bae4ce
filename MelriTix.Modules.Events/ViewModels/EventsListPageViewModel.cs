/*
 * Lists events through the shared ListItemPickerViewModel base and narrows them by the navigation
 * parameter that arrives. "conference" keeps conference events, "teamBuilding" keeps team-building
 * events, and neither keeps all. Its IDataService<Event> members pass each call unchanged to the
 * injected events service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using MelriTix.Core.Data;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.Options;
using MelriTix.Modules.Events.Services;
using MvvmHelpers;
using MelriTix.Core.Services;

namespace MelriTix.Modules.Events.ViewModels
{
    public class EventsListPageViewModel : ListItemPickerViewModel<Event>, IDataService<Event>
    {
        private IEventsService _eventsService;
        public bool HasNoEvents
        {
            get => hasNoEvents;
            set => SetProperty(ref hasNoEvents, value);
        }

        string listType;
        public string ListType
        {
            get => listType;
            set => SetProperty(ref listType, value);
        }

        bool hasNoEvents;

        public EventsListPageViewModel(IEventModuleConfiguration options, IEventsService service, INavigationService navigationService)
            : base(options.EventListOptions, navigationService)
        {
            // The service passed in must be an EventsService; any other IEventsService
            // implementation makes this cast throw.
            _eventsService = (EventsService)service;
            ListType = "All Events";
            Title = options.EventListOptions.Title;
        }


        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            await Init();
            if (ListItems?.Count() > 0)
            {
                // "conference" is checked first, so when both keys are present only conference
                // events are kept.
                if (parameters.ContainsKey("conference"))
                {
                    ListItems = new ObservableRangeCollection<Event>(ListItems.Where(e => e.EventCategory == (int)EventType.Conferences).ToList());
                    ListType = "Conferences";
                }
                else if (parameters.ContainsKey("teamBuilding"))
                {
                    ListItems = new ObservableRangeCollection<Event>(ListItems.Where(e => e.EventCategory == (int)EventType.TeamBuilding).ToList());
                    ListType = "Team Building";
                }
                else
                {
                    ListItems = new ObservableRangeCollection<Event>(ListItems);
                    ListType = "All Events";
                }
                // AllItems takes the filtered list, so afterwards it holds only the chosen
                // category rather than every loaded event.
                AllItems = ListItems;

                if (ListItems?.Count() == 0)
                {
                    HasNoEvents = true;
                }
            }
            else
            {
                // Reached when Init leaves no items: HasNoEvents is true only if ListItems is
                // null, and an empty but non-null collection sets it false.
                HasNoEvents = ListItems == null;
            }
        }

        public IObservable<IEnumerable<Event>> GetFullList()
        {
            return _eventsService.GetFullList();
        }

        public IEnumerable<Event> QueryList(IEnumerable<Event> list, string query)
        {
            return _eventsService.QueryList(list, query);
        }

        public IEnumerable<ItemPickerListGrouping<string, Event>> GroupListAsync(List<Event> items)
        {
            return _eventsService.GroupListAsync(items);
        }
    }
}
