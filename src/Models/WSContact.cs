/*
 * Describes a client's contact: WSContact carries the fields and DBContact stores them in table
 * DBContact with a LastUpdate time. ClientId is unique, so the table keeps at most one contact per
 * client.
 */
using System;
using SQLite;

namespace CRM.Models
{
    public class WSContact
    {
        #region Atributos
        int clientId;
        string contactName;
        bool active;
        #endregion

        #region Propriedades
        [Unique]
        public int ClientId { get => clientId; set => clientId = value; }
        public string ContactName { get => contactName; set => contactName = value; }

        public bool Active { get => active; set => active = value; }
        #endregion
    }

    [Table("DBContact")]
    public class DBContact : WSContact
    {
        DateTime dateTime;
        public DateTime LastUpdate { get => dateTime; set => dateTime = value; }
    }
}
