using System.Linq;
using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.Dal
{
    /// <summary>
    /// The app's local database as the screens read it (App.Database).
    /// </summary>
    public class CrmDatabase
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// The stored client (a customer) with that id, with its contact; null when there is none.
        /// </summary>
        public Task<DBClient> GetCustomerAsync(int id)
        {
            var client = Db.Table<DBClient>().FirstOrDefault(c => c.ClientId == id);
            return client == null ? Task.FromResult<DBClient>(null) : new DataStore().GetClientAsync(client.SelvinixId);
        }

        /// <summary>
        /// A prospect: the service keeps prospects among its clients.
        /// </summary>
        public Task<DBClient> GetCustomerProspectingAsync(int id) => GetCustomerAsync(id);

        /// <summary>
        /// The stored line (a customer's line) with that id; null when there is none.
        /// </summary>
        public Task<DBLine> GetCustomerLineAsync(int id) => GetCustomerLineAsync(id.ToString());

        public Task<DBLine> GetCustomerLineAsync(string id) => new DataStore().GetLineAsync(id);

        /// <summary>
        /// The stored vendor (a person) with that id; null when there is none.
        /// </summary>
        public Task<DBVendor> GetPersonAsync(int id)
        {
            return Task.FromResult(Db.Table<DBVendor>().FirstOrDefault(v => v.PersonId == id));
        }

        public Task<DBCurrency> GetCurrencyAsync(int id)
        {
            return Task.FromResult(Db.Table<DBCurrency>().FirstOrDefault(c => c.Id == id));
        }

        public Task<DBCurrency> GetCurrency_USDAsync()
        {
            var usd = Resx.BaseTextResources.Currency_USD;
            return Task.FromResult(Db.Table<DBCurrency>().FirstOrDefault(c => c.Prefix == usd));
        }

        /// <summary>
        /// The exchange rate of the currency into the other one; null when there is none.
        /// </summary>
        public Task<DBExchangeRate> GetCurrencyExchangeAsync(int currencyId, int toCurrencyId)
        {
            return Task.FromResult(Db.Table<DBExchangeRate>().FirstOrDefault(r => r.CurrencyId == currencyId && r.ToCurrencyId == toCurrencyId));
        }

        /// <summary>
        /// The stored catalog entry with that key; null when the service has not sent it.
        /// </summary>
        public Task<DBCatalog> GetCatalogAsync(string key)
        {
            return Task.FromResult(Db.Table<DBCatalog>().FirstOrDefault(c => c.Key == key));
        }

        /// <summary>
        /// The stored promotion with the id; null when there is none.
        /// </summary>
        public Task<DBPromotion> GetPromotionAsync(int id)
        {
            var key = id.ToString();
            return Task.FromResult(Db.Table<DBPromotion>().FirstOrDefault(p => p.Identificador == key));
        }

        /// <summary>
        /// Keeps the entry in the app's log; the number of rows written.
        /// </summary>
        public Task<int> SaveLogAsync(DBLog log)
        {
            return Task.FromResult(Db.Insert(log));
        }
    }
}
