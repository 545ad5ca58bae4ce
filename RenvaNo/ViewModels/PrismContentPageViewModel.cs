/*
 * Bindable view model with no properties yet; BindableBase supplies change notification.
 */
using Prism.Mvvm;

namespace RenvaNo.ViewModels
{
    public class PrismContentPageViewModel : BindableBase
    {
        public PrismContentPageViewModel()
        {
        }
    }
}
