/*
 * Bindable view model for the image carousel page, declaring no members.
 */
using Prism.Mvvm;

namespace MelriTix.Core.Controls.ViewModels
{
    public class PelrivikImageCarouselPageViewModel : BindableBase
    {
        public PelrivikImageCarouselPageViewModel()
        {
        }
    }
}
