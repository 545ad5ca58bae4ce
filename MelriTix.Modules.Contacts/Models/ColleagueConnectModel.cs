/*
 * Request and response envelope for the colleague connect call: a meta block plus one user.
 */
using MelriTix.Core.Models;

namespace MelriTix.Modules.Contacts.Models
{
    public class ColleagueConnectModel
    {
        public Meta meta { get; set; }

        public UserModel data { get; set; }
    }
}
