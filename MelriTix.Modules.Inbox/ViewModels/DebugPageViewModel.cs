/*
 * An empty view model with no state or behaviour.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace MelriTix.Modules.Inbox.ViewModels
{
    public class DebugPageViewModel
    {
        public DebugPageViewModel()
        {

        }
    }
}
