/*
 * Lists the contacts that have no ContactFlags value, with search, pull-to-refresh and a call
 * shortcut. Navigation loads the service's full list into _fullListItems, the source that every
 * search filters. Each change of SearchQueryText runs HandleSearch against that source through the
 * service's QueryList and hands the matches to the base class's UpdateList. A pull-to-refresh
 * replaces both the source and the shown items, and leaves them unchanged when the service returns
 * nothing or throws. The data-service members forward straight to the contacts service.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Contacts.Services;
using System.Collections.Generic;
using Xamarin.Essentials;
using MelriTix.Core.Data;
using System.Reactive;
using System.Reactive.Linq;
using MelriTix.Core.Extensions;

namespace MelriTix.Modules.Contacts.ViewModels
{
    public class ContactsListPageViewModel: ListItemPickerViewModel<Models.Contact>, IDataService<Models.Contact>
    {
        private readonly IContactsService _service;
        /// <summary>
        /// Starts as an empty list and is replaced, not edited, by loading and refreshing.
        /// </summary>
        private IEnumerable<Contact> _fullListItems;
        private DelegateCommand<Contact> _callContactCommand;
        private DelegateCommand _pullingCurrentCommand;
        private bool _isRefreshing;

        public DelegateCommand<Contact> CallContactCommand
        {
            get => _callContactCommand;
            set
            {
                if (Equals(_callContactCommand, value)) return;
                _callContactCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand PullingCurrentCommand
        {
            get => _pullingCurrentCommand;
            set
            {
                if (Equals(_pullingCurrentCommand, value)) return;
                _pullingCurrentCommand = value;
                OnPropertyChanged();
            }
        }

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

        public ContactsListPageViewModel(
            IContactModuleConfiguration options,
            IContactsService service,
            INavigationService navigationService) : base(options.ContactList, navigationService)
        {
            _fullListItems = new List<Contact>();
            _service = service;
            CallContactCommand = new DelegateCommand<Contact>(OnCallContactCommand);
            PullingCurrentCommand = new DelegateCommand(OnPullingCurrentCommand);

            // Define search observable
            this.ToObservable(x => x.SearchQueryText).Subscribe((query) =>
            {
                try
                {
                    // HandleSearch runs synchronously here, so the loading flag is raised only
                    // while the filtering runs.
                    IsLoading = true;

                    // A cleared search box arrives as null and is searched as an empty string.
                    if (query != null)
                    {
                        HandleSearch(query);
                    }else
                    {
                        HandleSearch(string.Empty);
                    }
                }
                finally
                {
                    IsLoading = false;
                }
            });
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Each navigation to the page subscribes again, and each emission replaces both the
            // search source and the shown list.
            _service.GetFullList().Subscribe(contacts =>
            {
                // Distinction between delegates and attendees
                _fullListItems = contacts.Where(x=> x.ContactFlags == null).ToList();

                // Populate
                ListItems = new ObservableRangeCollection<Contact>(_fullListItems);
                // Store full list
                UpdateList(_fullListItems);

            });

            
        }

        private async void OnPullingCurrentCommand()
        {
            IsRefreshing = true;
            try
            {
                var contacts = await _service.GetCurrentContactListAsync(1);

                // An empty result keeps the current list, so a refresh that finds nothing does not
                // blank the page.
                if (contacts.Count() > 0)
                {
                    // Refreshed items replace the full list too, so the next search filters them.
                    _fullListItems = contacts.Where(x => x.ContactFlags == null).ToList();
                    // Unlike loading on navigation, the refresh sets ListItems without calling
                    // UpdateList.
                    ListItems = new ObservableRangeCollection<Contact>(_fullListItems);
                }
            }
            catch (Exception ex)
            {
                // A failed refresh keeps the items already shown.
                ex.Print();
            }
            finally
            {
                // Cleared in finally so the refresh indicator stops whether the call succeeded or
                // threw.
                IsRefreshing = false;
            }
        }

        private void OnCallContactCommand(Contact item)
        {
            try {
                // Dials the office number, not the cell number; every exception is swallowed, so a
                // failed call gives no feedback.
                PhoneDialer.Open(item.OfficeNumber);
            } catch(ArgumentNullException)
            {
                // Number was null or white space
            }
            catch (FeatureNotSupportedException)
            {
                // Phone Dialer is not supported on this device.
            }
            catch (Exception)
            {
                // Other error has occurred.
            }
        }

        public IObservable<IEnumerable<Contact>> GetFullList()
        {
           return _service.GetFullList();
        }

        public IEnumerable<ItemPickerListGrouping<string, Contact>> GroupListAsync(List<Contact> items)
        {
            return _service.GroupListAsync(items);
        }

        public IEnumerable<Contact> QueryList(IEnumerable<Contact> list, string query)
        {
            return _service.QueryList(list, query);
        }

        public override void HandleSearch(string query)
        {
            // Always filters the full list, not the matches currently shown, so both narrowing and
            // widening a query work.
            var matches = _service.QueryList(_fullListItems, query);
            UpdateList(matches);
        }
    }
}
