using System;
using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// One entry of the app's log: errors, commands and failures, kept locally.
    /// </summary>
    [Table("DBLog")]
    public class DBLog
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string IdUsuario { get; set; }
        public string Modulo { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// 1 a failure, 4 a command.
        /// </summary>
        public int Nivel { get; set; }
        public DateTime Fecha { get; set; } = DateTime.Now;
    }
}
