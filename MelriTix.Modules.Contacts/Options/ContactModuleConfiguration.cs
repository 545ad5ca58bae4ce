/*
 * Settings for the contacts module: page options for each list, feature flags and field
 * visibility. Only FieldsVisibility gets a default in the constructor, so the three list option
 * properties stay null until a caller sets them.
 */
using MelriTix.Core.Enum;
using MelriTix.Core.Options;

namespace MelriTix.Modules.Contacts.Options
{
    public class ContactModuleConfiguration : IContactModuleConfiguration
    {
        public ContactModuleConfiguration()
        {
            FieldsVisibility = FieldsVisibility.CustomAndLorverelDefined;
        }

        public ADUsersListOptions ADUsersList { get; set; }
        public ListPageOptions ContactList { get; set; }
        public ListPageOptions UserList { get; set; }
        public bool ADUsersListEnabled { get; set; }
        public FieldsVisibility FieldsVisibility { get; set; }
        public bool ShowUserListBanner { get; set; }
    }
}
