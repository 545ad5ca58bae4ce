/*
 * Shows a searchable, name-sorted list of users from the contacts service and opens a details page
 * when a user is tapped. The list loads when the page is navigated to, from the service's attendee
 * stream, and pull-to-refresh reloads it through GetUsers. Both paths drop entries whose full name
 * is blank, sort by full name, and store the same collection in both ListItems and
 * UnFilteredListItems. A subscription on SearchQueryText then replaces ListItems with a filtered
 * copy of UnFilteredListItems, so filtering never shrinks the full set. Tapping an item copies the
 * user's fields into a Contact and navigates with it.
 */
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Contacts.Services;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using Unity;

namespace MelriTix.Modules.Contacts.ViewModels
{
    public class UsersListPageViewModel : PrismBaseViewModel
    {
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value) return;
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _pullingCurrentCommand;
        public DelegateCommand PullingCurrentCommand
        {
            get => _pullingCurrentCommand;
            set
            {
                if (object.Equals(_pullingCurrentCommand, value)) return;
                _pullingCurrentCommand = value;
                OnPropertyChanged();
            }
        }

        private string _searchQueryText;
        public string SearchQueryText
        {
            get => _searchQueryText;
            set
            {
                if (string.Equals(_searchQueryText, value, StringComparison.Ordinal))
                    return;

                _searchQueryText = value;
                OnPropertyChanged();
            }
        }

        #region Service
        private IContactsService contactsService;
        private IContactsService _contactsService
        {
            get => contactsService;
            set
            {
                if (object.Equals(contactsService, value)) return;
                contactsService = value;
                OnPropertyChanged();
            }
        }
        #endregion

        private IUnityContainer _container;
        private IUnityContainer _unityContainer
        {
            get => _container;
            set
            {
                if (object.Equals(_container, value)) return;
                _container = value;
                OnPropertyChanged();
            }
        }

        private string _placeHolderText;
        public string PlaceHolderText
        {
            get => _placeHolderText;
            set
            {
                if (string.Equals(_placeHolderText, value, StringComparison.Ordinal))
                    return;

                _placeHolderText = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<UserModel> _listItems;
        public ObservableRangeCollection<UserModel> ListItems
        {
            get => _listItems;
            set
            {
                if (object.Equals(_listItems, value)) return;
                _listItems = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Holds the full sorted list that searches filter from, while ListItems is what the page
        /// shows.
        /// </summary>
        private ObservableRangeCollection<UserModel> _unFilteredListItems;
        public ObservableRangeCollection<UserModel> UnFilteredListItems
        {
            get => _unFilteredListItems;
            set
            {
                if (object.Equals(_unFilteredListItems, value)) return;
                _unFilteredListItems = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<UserModel> _itemTappedCommand;
        public DelegateCommand<UserModel> ItemTappedCommand
        {
            get => _itemTappedCommand;
            set
            {
                if (object.Equals(_itemTappedCommand, value)) return;
                _itemTappedCommand = value;
                OnPropertyChanged();
            }
        }

        private bool _showPlaceholder;
        public bool ShowPlaceholder
        {
            get => _showPlaceholder;
            set
            {
                if (_showPlaceholder == value) return;
                _showPlaceholder = value;
                OnPropertyChanged();
            }
        }

        private IContactModuleConfiguration _options;
        private IContactModuleConfiguration Options
        {
            get => _options;
            set
            {
                if (object.Equals(_options, value)) return;
                _options = value;
                OnPropertyChanged();
            }
        }

        public UsersListPageViewModel(IContactModuleConfiguration options, INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            // The service is resolved from the container, so it can only be resolved after the
            // container is assigned on the line above.
            _contactsService = _unityContainer.Resolve<IContactsService>();

            ItemTappedCommand = new DelegateCommand<UserModel>(OnItemTappedCommand);
            // The options and their UserList section must be non-null, because both the title and
            // the placeholder text are read from them.
            Title = options.UserList.Title;
            PlaceHolderText = options.UserList.PlaceHolderText;
            Options = options;


            PullingCurrentCommand = new DelegateCommand(OnPullingCurrentCommand);
            // Each change to SearchQueryText reruns the filter, and nothing happens until a list
            // has loaded. A null query restores the unfiltered instance itself. An empty string
            // matches every item, because Contains("") is true, so it yields a new collection
            // holding all items.
            this.ToObservable(x => x.SearchQueryText).Subscribe(query =>
            {
                if (UnFilteredListItems == null) return;

                if (query != null)
                {
                    // Both sides are lowercased, so the match ignores case. For example, the query
                    // "an" matches "Jane Doe" and "ANNA". FullName is never blank here, because
                    // both load paths drop blank names.
                    ListItems = new ObservableRangeCollection<UserModel>(UnFilteredListItems.Where(r => r.FullName.ToLower().Contains(query.ToLower())));
                }
                else
                {
                    ListItems = UnFilteredListItems;
                }
            });
        }

        /// <summary>
        /// Because the method is async void, failures are caught inside it. The finally block
        /// clears IsRefreshing even when the load throws.
        /// </summary>
        async void OnPullingCurrentCommand()
        {
            IsRefreshing = true;
            try
            {
                var results = await _contactsService.GetUsers();
                // An empty result leaves the current list in place, whereas OnNavigatingTo shows
                // the placeholder instead.
                if (results.Count() > 0)
                {
                    var properUsers = results.Where(r => !string.IsNullOrWhiteSpace(r.FullName)).ToList();
                    ListItems = new ObservableRangeCollection<UserModel>(properUsers.OrderBy(r => r.FullName).ToList());
                    // Both properties point to one collection, so setting the search text to null
                    // shows this list again. After a reload, the full list is shown even if search
                    // text is set, until that text changes.
                    UnFilteredListItems = ListItems;
                }
            }
            catch (Exception ex)
            {
                // A failed load keeps the previous list on screen too.
                ex.Print();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// WhatsApp is filled from the same mobile number as CellPhoneNumber, and Occupation
        /// becomes the contact's Title.
        /// </summary>
        async void OnItemTappedCommand(UserModel personInfo)
        {
            var navparams = new NavigationParameters();
            var contact = new Contact
            {
                CellPhoneNumber = personInfo.MobileNumber,
                Title = personInfo.Occupation,
                Firstname = personInfo.Firstname,
                Lastname = personInfo.Lastname,
                Email = personInfo.Email,
                WhatsApp = personInfo.MobileNumber,
                PictureUrl = personInfo.ImageUrl,
                Location = personInfo.Location
            };
            
            navparams.Add("item", contact);
            // The details page receives the contact under the "item" key, along with an
            // "isFromUser" flag set to true.
            navparams.Add("isFromUser", true);
            await _navigationService.NavigateAsync("ContactDetailsPage", navparams);

        }

        /// <summary>
        /// Subscribes to the attendee stream on each navigation to the page, and every non-empty
        /// emission replaces the list.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            _contactsService.GetAttendees().Subscribe(attendees =>
            {
                if (attendees.Any())
                {
                    var nonNullAttendees = attendees.Where(r => !string.IsNullOrWhiteSpace(r.FullName)).ToList();
                    ListItems = new ObservableRangeCollection<UserModel>(nonNullAttendees.OrderBy(r => r.FullName).ToList());
                    UnFilteredListItems = ListItems;
                }
                else
                {
                    // An empty emission shows the placeholder and leaves any list that has already
                    // loaded untouched. This is the only place ShowPlaceholder is set.
                    ShowPlaceholder = true;
                }
            });
        }
    }
}
