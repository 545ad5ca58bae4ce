using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Contacts.Services;
using System;
using System.Collections.Generic;
using MelriTix.Core.Data;

namespace MelriTix.Modules.Contacts.ViewModels
{
    /// <summary>
    /// Employee directory whose search goes to the service on every query instead of filtering a
    /// local list.
    /// </summary>
    public class EmployeeDirectoryPageViewModel : ListItemPickerViewModel<Models.Contact>, IDataService<Models.Contact>
    {
        private readonly IContactsService _contactsService;

        public EmployeeDirectoryPageViewModel(IContactsService service, IContactModuleConfiguration options, INavigationService navigationService)
            : base(options.ADUsersList, navigationService)
        {
            _contactsService = service;
        }

        /// <summary>
        /// An async void override: exceptions from the search are not seen by the caller, and an
        /// older search that completes last can overwrite newer results.
        /// </summary>
        public async override void HandleSearch(string x)
        {
            var contacts = await _contactsService.SearchEmployeeAsync(x);
            UpdateList(contacts);
        }

        public IObservable<IEnumerable<Contact>> GetFullList()
        {
            return _contactsService.GetFullList();
        }

        public IEnumerable<ItemPickerListGrouping<string, Contact>> GroupListAsync(List<Contact> itmes)
        {
            return _contactsService.GroupListAsync(itmes);
        }

        public IEnumerable<Contact> QueryList(IEnumerable<Contact> list, string query)
        {
            return _contactsService.QueryList(list, query);
        }
    }
}
