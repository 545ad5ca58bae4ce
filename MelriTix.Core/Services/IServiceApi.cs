/*
 * Async CRUD over T keyed by a contravariant TId; Pull takes a query id together with an
 * IQueryable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelriTix.Core.Services
{
    public interface IServiceApi<T, in TId> where T : class
    {
        Task<IEnumerable<T>> GetAll();
        Task<T> Get(TId id);
        Task<T> AddOrUpdate(T item);
        Task<bool> Delete(T item);
        Task<bool> Pull(string queryId, IQueryable<T> query);
    }
}
