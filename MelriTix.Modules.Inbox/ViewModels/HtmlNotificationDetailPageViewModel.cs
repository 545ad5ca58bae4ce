/*
 * A bindable view model with no properties; it only gets base change notification.
 */
using Prism.Mvvm;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Models;
using MelriTix.Modules.Inbox.Services;

namespace MelriTix.Modules.Inbox.ViewModels
{
    public  class HtmlNotificationDetailPageViewModel : BindableBase
    {
        public HtmlNotificationDetailPageViewModel()
        {
        }
    }
}
