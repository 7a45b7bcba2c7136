using System;

namespace CRM.Models
{
    public class WSPromotion
    {
        public string Identificador { get; set; }
        public string Compania { get; set; }
        public string Familia { get; set; }
        public string Peso { get; set; }
        public string Color { get; set; }
        public string TipoProducto { get; set; }
        public string TipoPromocion { get; set; }
        public string GroupCode { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Nullable so a missing value from the service stays null rather than becoming zero.
        /// </summary>
        public byte? PrecioBase { get; set; }
        public byte? PrecioMasIVA { get; set; }
        public byte? Inventarios { get; set; }
        public byte? PagoContado { get; set; }
        public byte? DescuentosDelCliente { get; set; }
        public byte? TipoCambio { get; set; }
        public byte? NoAplicaconotraspromociones { get; set; }
        public byte? Pagodeflete { get; set; }
        /// <summary>
        /// Either end of the validity window may be absent.
        /// </summary>
        public DateTime? IniciaVigencia { get; set; }
        public DateTime? TerminaVigencia { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }

    /// <summary>
    /// Local copy; UltimaActualizacion records the local sync, separate from the service's
    /// LastUpdatedOn.
    /// </summary>
    [SQLite.Table("DBPromotion")]
    public class DBPromotion : WSPromotion
    {
        public DateTime UltimaActualizacion { get; set; }

        /// <summary>
        /// Getter-only with no body, so it always returns null; Ignore keeps it out of the table.
        /// </summary>
        [SQLite.Ignore]
        public string ExpireDate{get;}

        [SQLite.Ignore]
        public string Title { get;  }
    }
}
