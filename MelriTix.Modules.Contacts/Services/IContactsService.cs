using MelriTix.Core.Data;
using MelriTix.Core.Models;
using MelriTix.Modules.Contacts.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriTix.Modules.Contacts.Services
{
    /// <summary>
    /// The contact list (cached, then fetched), the employee search, the users and the signed-in
    /// user's connections.
    /// </summary>
    public interface IContactsService : IDataService<Contact>
    {
        Task<List<Contact>> SearchEmployeeAsync(string term);
        Task<IEnumerable<Contact>> GetCurrentContactListAsync(int type = 1);
        Task<IEnumerable<UserModel>> GetConnections();
        Task<IEnumerable<UserModel>> GetUsers();
        Task<UserModel> ConnectToCollegue(Int64 userId);
        IObservable<IEnumerable<UserModel>> GetAttendees();
    }
}
