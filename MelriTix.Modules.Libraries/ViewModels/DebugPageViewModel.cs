/*
 * Declares a view model with no state or behaviour.
 */
using MelriTix.Core.ViewModels;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class DebugPageViewModel
    {
        public DebugPageViewModel()
        {
        }
    }
}
