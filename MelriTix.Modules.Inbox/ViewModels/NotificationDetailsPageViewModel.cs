using MelriTix.Core.Extensions;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Inbox.Services;
using Prism.Navigation;

namespace MelriTix.Modules.Inbox.ViewModels
{
    /// <summary>
    /// A plain notification, read from the cached notifications by the "id" parameter and marked
    /// opened there.
    /// </summary>
    public class NotificationDetailsPageViewModel : PrismBaseViewModel
    {
        #region Fields
        private readonly IInboxService _inboxService;
        private Notification _item;
        #endregion

        public NotificationDetailsPageViewModel(IInboxService inboxService, INavigationService navigationService) : base(navigationService)
        {
            _inboxService = inboxService;
        }

        #region Properties
        public Notification Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }
        #endregion

        #region Methods
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            // Coming back from an opened attachment brings no id: the notification stays.
            if (!parameters.ContainsKey("id"))
                return;

            var id = parameters.GetValue<string>("id").ToGuid();
            Item = await _inboxService.GetNotificationAsync(id);
            Title = Item?.Title;
            await _inboxService.UpdateNotificationOpenStatusAsync(id);
        }
        #endregion
    }
}
