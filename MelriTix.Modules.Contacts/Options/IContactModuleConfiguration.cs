using MelriTix.Core.Enum;
using MelriTix.Core.Options;

namespace MelriTix.Modules.Contacts.Options
{
    /// <summary>
    /// Settings of the contacts module: its three lists and which contact fields are shown.
    /// </summary>
    public interface IContactModuleConfiguration
    {
        ADUsersListOptions ADUsersList { get; set; }
        ListPageOptions ContactList { get; set; }
        ListPageOptions UserList { get; set; }
        FieldsVisibility FieldsVisibility { get; set; }
    }
}
