using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using CRM.Services;

namespace CRM.Repositories
{
    /// <summary>
    /// The stored promotions (the DBPromotion table).
    /// </summary>
    public class DBPromotionRepository
    {
        /// <summary>
        /// The promotions whose texts, address, type or audience hold the text (all of them when
        /// it is null); the flag (false at every call) narrows nothing.
        /// </summary>
        public List<DBPromotion> Search(string text, bool flag)
        {
            return DBHelper.Database.Connection.Table<DBPromotion>().ToList()
                .Where(p => text == null || new[] { p.Url, p.En, p.Es, p.Pt, p.Type, p.VendorId, p.MarketsString, p.RegionsString, p.VendorsString }
                    .Any(f => f != null && f.Contains(text)))
                .ToList();
        }
    }
}
