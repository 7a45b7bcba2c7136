namespace CRM.Models
{
    /// <summary>
    /// A request for one option (row) of a service catalog, by its key, for the user's company.
    /// </summary>
    public class TableRequestOptionEntity<T>
    {
        public T Key { get; set; }
        public int CompanyId { get; set; }
    }
}
