using System;
using System.Collections.Generic;
using MelriTix.Core.Data;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Inbox.Options;
using MelriTix.Modules.Inbox.Services;
using Prism.Navigation;

namespace MelriTix.Modules.Inbox.ViewModels
{
    /// <summary>
    /// The inbox: every module's inbox items as the service gathers them, the cached list first and
    /// then the fresh one, on arrival, on coming back and on pull to refresh. A tapped item is
    /// marked read and opens the page its Url names.
    /// </summary>
    public class InboxPageViewModel : ListItemPickerViewModel<InboxItem>, IDataService<InboxItem>
    {
        #region Fields
        private readonly IInboxService _inboxService;
        #endregion

        public InboxPageViewModel(IInboxModuleConfiguration options, IInboxService inboxService, INavigationService navigationService)
            : base(options.InboxList, navigationService)
        {
            _inboxService = inboxService;
        }

        #region Methods
        public override async void OnItemTappedCommand(InboxItem item)
        {
            try
            {
                await _inboxService.InsertReadInboxItemAsync(item.Id.ToString());
                await _navigationService.NavigateAsync(item.Url);
            }
            catch (Exception ex)
            {
                ex.Print();
            }
        }
        #endregion

        #region ListPageBase
        public IObservable<IEnumerable<InboxItem>> GetFullList()
        {
            return _inboxService.GetFullList();
        }

        public IEnumerable<InboxItem> QueryList(IEnumerable<InboxItem> list, string query)
        {
            return _inboxService.QueryList(list, query);
        }

        public IEnumerable<ItemPickerListGrouping<string, InboxItem>> GroupListAsync(List<InboxItem> items)
        {
            return _inboxService.GroupListAsync(items);
        }
        #endregion
    }
}
