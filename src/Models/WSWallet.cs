/*
 * WSWallet carries one client's wallet figures as plain get/set properties over private fields:
 * ids with their names, six amounts that DBWallet expresses as shares of Cartera, the total
 * Cartera, two sales totals, two timestamps and the portfolio split. DBWallet stores it in the
 * SQLite table DBWallet with an auto-increment key. It also adds [Ignore] members that are never
 * columns: the shares of Cartera, currency strings, and aliases that present the row under the
 * generic names the wallet screens bind to.
 */
using System;

using SQLite;

namespace CRM.Models
{
    public class WSWallet
    {
        /// <summary>
        /// Every field here is a plain backing store with no validation, so any value, including a
        /// negative amount or a null string, passes through unchanged.
        /// </summary>
        private int carteraClientesSnapshotId;
        private string salesRepList;

        private int mercadoId;
        private string mercadoName;
        private int regionId;
        private string regionName;
        private int vendedorId;
        private string vendedorName;
        private int clienteId;
        private string clienteName;
        private decimal corriente;
        private decimal hasta30;
        private decimal de31Hasta60;
        private decimal de61Hasta90;
        private decimal de91Hasta120;
        private decimal mas120;
        /// <summary>
        /// Cartera is the divisor of all six percentage properties in DBWallet; when it is zero,
        /// each percentage is 0 instead of throwing DivideByZeroException.
        /// </summary>
        private decimal cartera;
        private decimal vtasContado;
        private decimal vtasCredito;
        /// <summary>
        /// Both timestamps are stored as given; nothing in these classes sets or compares them.
        /// </summary>
        private DateTime lastUpdatedOnServer;
        private DateTime lastUpdatedOnLocal;
        private string tipiPortofolit;
        private decimal regulli;
        private decimal monitorim;
        private decimal fwl;
        private decimal slwo;

        public int CarteraClientesSnapshotId { get => carteraClientesSnapshotId; set => carteraClientesSnapshotId = value; }
        public string SalesRepList { get => salesRepList; set => salesRepList = value; }

        public int MercadoId { get => mercadoId; set => mercadoId = value; }
        public string MercadoName { get => mercadoName; set => mercadoName = value; }
        public int RegionId { get => regionId; set => regionId = value; }
        public string RegionName { get => regionName; set => regionName = value; }
        public int VendedorId { get => vendedorId; set => vendedorId = value; }
        public string VendedorName { get => vendedorName; set => vendedorName = value; }
        public int ClienteId { get => clienteId; set => clienteId = value; }
        public string ClienteName { get => clienteName; set => clienteName = value; }
        public decimal Corriente { get => corriente; set => corriente = value; }
        public decimal Hasta30 { get => hasta30; set => hasta30 = value; }
        public decimal De31Hasta60 { get => de31Hasta60; set => de31Hasta60 = value; }
        public decimal De61Hasta90 { get => de61Hasta90; set => de61Hasta90 = value; }
        public decimal De91Hasta120 { get => de91Hasta120; set => de91Hasta120 = value; }
        public decimal Mas120 { get => mas120; set => mas120 = value; }
        public decimal Cartera { get => cartera; set => cartera = value; }
        public decimal VtasContado { get => vtasContado; set => vtasContado = value; }
        public decimal VtasCredito { get => vtasCredito; set => vtasCredito = value; }
        public DateTime LastUpdatedOnServer { get => lastUpdatedOnServer; set => lastUpdatedOnServer = value; }
        public DateTime LastUpdatedOnLocal { get => lastUpdatedOnLocal; set => lastUpdatedOnLocal = value; }

        /// <summary>
        /// The portfolio the row belongs to ("0": none), and its wallet by quality: regular,
        /// monitored, watch list and long-term write-off.
        /// </summary>
        public string TipiPortofolit { get => tipiPortofolit; set => tipiPortofolit = value; }
        public decimal Regulli { get => regulli; set => regulli = value; }
        public decimal Monitorim { get => monitorim; set => monitorim = value; }
        public decimal FWL { get => fwl; set => fwl = value; }
        public decimal SLWO { get => slwo; set => slwo = value; }
    }

    /// <summary>
    /// sqlite-net maps each public property, inherited ones included, to a column of DBWallet; the
    /// [Ignore] members below are skipped, so they are never written and are recomputed or refilled
    /// after each load.
    /// </summary>
    [Table("DBWallet")]
    public class DBWallet : WSWallet
    {
        private int id;

        /// <summary>
        /// Sales-work volumes charted with the wallet chart (not stored).
        /// </summary>
        [Ignore]
        public int QualifiedProspecs { get; set; }
        [Ignore]
        public int Quotes { get; set; }
        [Ignore]
        public int NotInterested { get; set; }

        /// <summary>
        /// SQLite assigns Id on insert; an unsaved DBWallet has the default 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => id;
            set => id = value;
        }

        /// <summary>
        /// Share of Cartera in percent, rounded to one decimal with Decimal.Round's default
        /// banker's rounding: Corriente 250 and Cartera 1000 give 25.0, and 1 of 3 gives 33.3.
        /// Cartera 0 short-circuits to 0.
        /// </summary>
        [Ignore]
        public decimal CorrientePer { get => Cartera == 0 ? 0 : Decimal.Round(Corriente * 100 / Cartera, 1); }
        [Ignore]
        public decimal Hasta30Per { get => Cartera == 0 ? 0 : Decimal.Round(Hasta30 * 100 / Cartera, 1); }
        [Ignore]
        public decimal De31Hasta60Per { get => Cartera == 0 ? 0 : Decimal.Round(De31Hasta60 * 100 / Cartera, 1); }
        [Ignore]
        public decimal De61Hasta90Per { get => Cartera == 0 ? 0 : Decimal.Round(De61Hasta90 * 100 / Cartera, 1); }
        [Ignore]
        public decimal De91Hasta120Per { get => Cartera == 0 ? 0 : Decimal.Round(De91Hasta120 * 100 / Cartera, 1); }
        /// <summary>
        /// The six shares are rounded one by one, so even when the amounts add up to Cartera their
        /// total can differ from 100.
        /// </summary>
        [Ignore]
        public decimal Mas120Per { get => Cartera == 0 ? 0 : Decimal.Round(Mas120 * 100 / Cartera, 1); }

        /// <summary>
        /// Rounded to whole units first (banker's rounding, so 2.5 becomes 2), then formatted with
        /// the current culture's currency format, which may add its own decimals such as 2.00.
        /// </summary>
        [Ignore]
        public string CorrienteToString { get => Decimal.Round(Corriente, 0).ToString("C"); }
        [Ignore]
        public string Hasta30ToString { get => Decimal.Round(Hasta30, 0).ToString("C"); }
        [Ignore]
        public string De31Hasta60ToString { get => Decimal.Round(De31Hasta60, 0).ToString("C"); }
        [Ignore]
        public string De61Hasta90ToString { get => Decimal.Round(De61Hasta90, 0).ToString("C"); }
        [Ignore]
        public string De91Hasta120ToString { get => Decimal.Round(De91Hasta120, 0).ToString("C"); }
        [Ignore]
        public string Mas120ToString { get => Decimal.Round(Mas120, 0).ToString("C"); }
        [Ignore]
        public string CarteraToString { get => Decimal.Round(Cartera, 0).ToString("C"); }

        /// <summary>
        /// The row and its client under the names the wallet screens use; the client is the
        /// entity (Model is this class's name for a client's wallet) and its id is its code.
        /// </summary>
        [Ignore]
        public int ItemId => CarteraClientesSnapshotId;
        [Ignore]
        public int EntityId => ClienteId;
        /// <summary>
        /// GetType returns the runtime type, so a subclass of DBWallet reports its own name here.
        /// </summary>
        [Ignore]
        public string Model => GetType().Name;
        [Ignore]
        public string EntityName => ClienteName;
        /// <summary>
        /// The client id written as digits with the current culture; it is not stored.
        /// </summary>
        [Ignore]
        public string EntityFN => ClienteId.ToString();
        [Ignore]
        public int MarketId => MercadoId;
        [Ignore]
        public string MarketName => MercadoName;
        /// <summary>
        /// Returns the same ClienteName as EntityName.
        /// </summary>
        [Ignore]
        public string NAME => ClienteName;

        /// <summary>
        /// The client's contact data, joined from DBClient by SqlService.ViewClientWallet.
        /// </summary>
        [Ignore]
        public string EMAIL { get; set; } = "";
        [Ignore]
        public string PHONE { get; set; } = "";
        [Ignore]
        public string MEGA_ID { get; set; } = "";
        [Ignore]
        public string LINE { get; set; } = "";
    }
}
