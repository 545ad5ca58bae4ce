using System.Collections.Generic;

namespace MelriTix.Core.Models
{
    /// <summary>
    /// The users API's answer: the users under "data".
    /// </summary>
    public class RemoteUsersModel
    {
        public List<UserModel> data { get; set; }
    }
}
