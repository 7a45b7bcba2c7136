/*
 * Asynchronous store contract for items of type T, looked up and deleted by string id; writes
 * report success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
