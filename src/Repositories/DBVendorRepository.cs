using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using CRM.SData;

namespace CRM.Repositories
{
    public class DBVendorRepository
    {
        /// <summary>
        /// The stored vendors whose name holds the text; all of them without a text.
        /// </summary>
        public List<DBVendor> Search(string text)
        {
            var vendors = SqlService.GetVendor();
            return (string.IsNullOrEmpty(text) ? vendors : vendors.Where(v => v.PersonName.Contains(text))).ToList();
        }
    }
}
