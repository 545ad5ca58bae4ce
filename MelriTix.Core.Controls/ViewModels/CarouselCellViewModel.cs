/*
 * Bindable view model for the carousel cell, declaring no properties.
 */
using Prism.Mvvm;

namespace MelriTix.Core.Controls.ViewModels
{
    public class CarouselCellViewModel : BindableBase
    {
        public CarouselCellViewModel()
        {
           
        }
    }
}
