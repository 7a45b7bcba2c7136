namespace CRM.Models
{
    /// <summary>
    /// The activity an opportunity records when it is saved: its stage (Id), its kind and its name.
    /// </summary>
    public class DBActivity
    {
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string Description { get; set; }
    }
}
