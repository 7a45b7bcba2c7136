using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// Line lookup with no stored subclass or LastUpdate here, unlike the other lookup lists.
    /// </summary>
    public class WSLine
    {
        #region Atributos
        int id;
        string description;
        bool active;
        #endregion
        #region Propriedades
        /// <summary>
        /// Unique Id, though WSClient.Line holds a string rather than this int.
        /// </summary>
        [Unique]
        public int Id { get => id; set => id = value; }
        public string Description { get => description; set => description = value; }
        public bool Active { get => active; set => active = value; }
        /// <summary>
        /// The phone number of the line and the client it belongs to.
        /// </summary>
        public string PhoneNumber { get; set; }
        public int ClientId { get; set; }
        
        #endregion
    }
}
