using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Contacts.Services;
using System;
using System.Collections.Generic;
using MelriTix.Core.Data;
using MelriTix.Core.Extensions;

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
        /// An async void override, so a failed search is caught here and keeps the list shown; the
        /// results are shown only while their text is still the search text, so an older search
        /// that completes last does not overwrite newer results.
        /// </summary>
        public async override void HandleSearch(string query)
        {
            try
            {
                var contacts = await _contactsService.SearchEmployeeAsync(query);
                if (query == SearchQueryText)
                    UpdateList(contacts);
            }
            catch (Exception ex)
            {
                ex.Print();
            }
        }

        public IObservable<IEnumerable<Contact>> GetFullList()
        {
            return _contactsService.GetFullList();
        }

        public IEnumerable<ItemPickerListGrouping<string, Contact>> GroupListAsync(List<Contact> items)
        {
            return _contactsService.GroupListAsync(items);
        }

        public IEnumerable<Contact> QueryList(IEnumerable<Contact> list, string query)
        {
            return _contactsService.QueryList(list, query);
        }
    }
}
