using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using CRM.Services;

namespace CRM.Repositories
{
    public class DBRegionRepository
    {
        /// <summary>
        /// The stored regions whose name holds the text; all of them without a text.
        /// </summary>
        public List<DBRegion> Search(string text)
        {
            var regions = DBHelper.Database.Connection.Table<DBRegion>();
            return (string.IsNullOrEmpty(text) ? regions : regions.Where(r => r.RegionDesc.Contains(text))).ToList();
        }
    }
}
