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
        /// <summary>
        /// The promotion's address (for a WALLET promotion, its wallet), its texts in English and
        /// Portuguese (Descripcion is the Spanish one), whom it is for, whether it is a monthly
        /// template, its link and the name of its image.
        /// </summary>
        public string Url { get; set; }
        public string En { get; set; }
        public string Pt { get; set; }
        public string VendorId { get; set; }
        public string MarketsString { get; set; }
        public string RegionsString { get; set; }
        public string VendorsString { get; set; }
        public bool PromotionTemplate { get; set; }
        public string Link { get; set; }
        public string Image { get; set; }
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

        /// <summary>
        /// Other names of the stored values: the id (Identificador, a number), the Spanish text,
        /// the type, the validity window and whom it is for.
        /// </summary>
        [SQLite.Ignore]
        public string PromotionID { get => Identificador; set => Identificador = value; }
        [SQLite.Ignore]
        public int Id => int.TryParse(Identificador, out var id) ? id : 0;
        [SQLite.Ignore]
        public string Es { get => Descripcion; set => Descripcion = value; }
        [SQLite.Ignore]
        public string Type { get => TipoPromocion; set => TipoPromocion = value; }
        [SQLite.Ignore]
        public DateTime BeginDate { get => IniciaVigencia ?? default; set => IniciaVigencia = value; }
        [SQLite.Ignore]
        public DateTime EndDate { get => TerminaVigencia ?? default; set => TerminaVigencia = value; }
        [SQLite.Ignore]
        public string Markets { get => MarketsString; set => MarketsString = value; }
        [SQLite.Ignore]
        public string Regions { get => RegionsString; set => RegionsString = value; }
        [SQLite.Ignore]
        public string Vendors { get => VendorsString; set => VendorsString = value; }

        /// <summary>
        /// The image itself, from the service's gallery (Image is its name).
        /// </summary>
        [SQLite.Ignore]
        public byte[] ImageBytes { get; set; }
    }
}
