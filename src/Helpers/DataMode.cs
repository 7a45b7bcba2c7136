namespace CRM.Helpers
{
    public static class DataMode
    {
        /// <summary>
        /// Whether a search of the sales work lists has been run.
        /// </summary>
        public static bool HasSearched { get; set; }
    }
}
