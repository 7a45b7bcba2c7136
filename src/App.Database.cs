using CRM.Dal;

namespace CRM
{
    public partial class App
    {
        /// <summary>
        /// The local database.
        /// </summary>
        public static CrmDatabase Database { get; } = new CrmDatabase();
    }
}
