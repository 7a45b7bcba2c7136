using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using CRM.Services;

namespace CRM.Repositories
{
    public class DBMarketRepository
    {
        /// <summary>
        /// The stored markets whose name holds the text; all of them without a text.
        /// </summary>
        public List<DBMarket> Search(string text)
        {
            var markets = DBHelper.Database.Connection.Table<DBMarket>();
            return (string.IsNullOrEmpty(text) ? markets : markets.Where(m => m.MarketDesc.Contains(text))).ToList();
        }
    }
}
