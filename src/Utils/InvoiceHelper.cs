using CRM.SData;
using System.Linq;

namespace CRM.Utils
{
    public static class InvoiceHelper
    {
        /// <summary>
        /// The customer an invoice is made out to: the client's name, or its code when the client
        /// is not stored.
        /// </summary>
        public static string ObtenerClienteFactura(string megaId)
        {
            return SqlService.GetClientById(megaId).FirstOrDefault()?.NAME ?? megaId;
        }
    }
}
