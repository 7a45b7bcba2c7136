using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// An entry of the service's catalogs: a key (e.g. an error the service answers with), its
    /// catalog and its text.
    /// </summary>
    public class WSCatalog
    {
        public int Id { get; set; }
        [PrimaryKey]
        public string Key { get; set; }
        public string CDesCat { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Stored copy of the catalogs, once the service has sent them.
    /// </summary>
    [Table("DBCatalog")]
    public class DBCatalog : WSCatalog
    {
    }
}
