/*
 * Async store of T values under string keys: save, load, delete one, delete all, or get all.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriTix.Core.Repositories
{
    public interface IDataRepository<T> where T : class
    {
        Task DeleteAllAsync();
        Task DeleteAsync(string key);
        Task<IEnumerable<T>> GetAllAsync();
        Task<T> LoadAsync(string key);
        Task SaveAsync(string key, T model);
    }
}
