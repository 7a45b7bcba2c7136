using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using CRM.Models;
using Newtonsoft.Json;

namespace CRM.Dal
{
    /// <summary>
    /// The report number handed out for a new opportunity (0 when none could be), or why not.
    /// </summary>
    public class OpportunityNumber
    {
        public bool no_conexion { get; set; }
        public int pTroRecordNr { get; set; }
        public string errores { get; set; }
    }

    /// <summary>
    /// The answer to a save: the opportunity's status, the error key when it was refused, and
    /// the local id of its row.
    /// </summary>
    public class SPResult
    {
        public string pTroStatus { get; set; }
        public string pTroMessageErr { get; set; }
        public int pTroLocalID { get; set; }
    }

    /// <summary>
    /// Whether a client's document (its opportunity) may be opened: status 0 when it may.
    /// </summary>
    public class DocOpenedResult
    {
        public int status { get; set; }
    }

    /// <summary>
    /// Why a client's document may not be opened, as a message per client.
    /// </summary>
    public class DocOpenedDocResult
    {
        public bool no_conexion { get; set; }
        public List<Message> clientes { get; set; } = new List<Message>();

        public class Message
        {
            public string MsnMensaje { get; set; }
        }
    }

    /// <summary>
    /// What a person sold a client before, newest first: its client type (volume), sale order
    /// (fabric type) and family (weight class).
    /// </summary>
    public class DocOpenedVolumeResult
    {
        public bool no_conexion { get; set; }
        public List<VolumenesResult> volumenes { get; set; } = new List<VolumenesResult>();

        public class VolumenesResult
        {
            public int troVolumeId { get; set; }
            public int woTypeId { get; set; }
            public int weightId { get; set; }
        }
    }

    /// <summary>
    /// What an opportunity may be: the families, each with its weights.
    /// </summary>
    public class OpportunityProperties
    {
        public List<DBFamily> familias { get; set; }
    }

    /// <summary>
    /// The service's catalogs.
    /// </summary>
    public class CatalogList
    {
        public IEnumerable<DBCatalog> ercResultado { get; set; }
    }

    /// <summary>
    /// A screen's query as JSON in the lenient form the screens write it
    /// ({CD:123,clientId:'404',lineId:'111',prospecto:1}): the client's code, ids and kind.
    /// </summary>
    public class stringToJSON
    {
        public string CD { get; set; }
        public string clientId { get; set; }
        public string lineId { get; set; }
        public string prospecto { get; set; }
    }

    public static class StringToJsonExtensions
    {
        public static stringToJSON stringToJSON(this TextReader reader)
        {
            return JsonSerializer.CreateDefault().Deserialize<stringToJSON>(new JsonTextReader(reader));
        }
    }

    /// <summary>
    /// The phone's preferences the service is told about.
    /// </summary>
    public static class SystemPreferences
    {
        public static Task<string> TwoLetterISOLanguageName => Task.FromResult(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
    }
}
