/*
 * Backs a contact list page that supports pull-to-refresh and calling a contact. The base
 * ListItemPickerViewModel is built from the configured ContactList, and the IDataService members
 * forward to the injected contacts service for loading, grouping and querying.
 * PullingCurrentCommand fetches the current contacts and swaps them into ListItems, setting
 * IsRefreshing around the call. CallContactCommand opens the phone dialer for the tapped contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Data;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Services;
using Unity;
using Xamarin.Forms;
using MelriTix.Modules.Contacts.Options;
using Xamarin.Essentials;
using MelriTix.Core.Extensions;

namespace MelriTix.Modules.Contacts.ViewModels
{
    public class TabbedContactPageViewModel : ListItemPickerViewModel<Contact>, IDataService<Contact>
    {

        private readonly IContactsService _service;

        private DelegateCommand<Contact> _callContactCommand;
        public DelegateCommand<Contact> CallContactCommand
        {
            get => _callContactCommand;
            set
            {
                if (Equals(_callContactCommand, value))
                    return;

                _callContactCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _pullingCurrentCommand;
        public DelegateCommand PullingCurrentCommand
        {
            get => _pullingCurrentCommand;
            set
            {
                if (Equals(_pullingCurrentCommand, value))
                    return;

                _pullingCurrentCommand = value;
                OnPropertyChanged();
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        public TabbedContactPageViewModel(IContactModuleConfiguration options,
            IContactsService service,
            INavigationService navigationService
           )
            : base(options.ContactList, navigationService)
        {
            _service = service;
            CallContactCommand = new DelegateCommand<Contact>(OnCallContactCommand);
            PullingCurrentCommand = new DelegateCommand(OnPullingCurrentCommand);
        }

        /// <summary>
        /// async void command handler; a failed service call is caught here, and IsRefreshing is
        /// reset either way so the refresh spinner stops.
        /// </summary>
        private async void OnPullingCurrentCommand()
        {
            IsRefreshing = true;
            try
            {
                var contacts = await _service.GetCurrentContactListAsync(1);
                // An empty result leaves the current ListItems untouched, so a refresh that
                // returns nothing does not clear the page.
                if (contacts.Count() > 0)
                {
                    // The whole collection is replaced with a new ObservableRangeCollection built
                    // from the results, rather than being refilled in place.
                    ListItems = new ObservableRangeCollection<Contact>(contacts);
                }
            }
            catch (Exception ex)
            {
                // The error is only printed through the Print extension, so the user sees no
                // message.
                ex.Print();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Backs CallContactCommand: dials the contact's office number.
        /// </summary>
        private void OnCallContactCommand(Contact item)
        {
            try
            {
                // A null item throws a NullReferenceException here, and the final general catch
                // swallows it like any other error. Unlike the sponsor detail page, no failure
                // here shows a toast.
                PhoneDialer.Open(item.OfficeNumber);
            }
            catch (ArgumentNullException)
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


        /// <summary>
        /// The IDataService&lt;Contact&gt; members below all forward unchanged to the contacts
        /// service.
        /// </summary>
        public IObservable<IEnumerable<Contact>> GetFullList() => _service.GetFullList();

        public IEnumerable<ItemPickerListGrouping<string, Contact>> GroupListAsync(List<Contact> list) =>
             _service.GroupListAsync(list);

        public IEnumerable<Contact> QueryList(IEnumerable<Contact> list, string query) =>
            _service.QueryList(list, query);
    }
}
