/*
 * Options for the AD users list page, which defaults to multiple selection and adds a Url.
 */
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;

namespace MelriTix.Modules.Contacts.Options
{
    public class ADUsersListOptions : ListPageOptions
    {

        public ADUsersListOptions()
        {
            PickerMode = ListItemPickerMode.Multiple;
        }

        public string Url { get; set; }
    }
}
