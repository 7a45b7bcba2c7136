namespace CRM.Services
{
    /// <summary>
    /// The app's events, kept in the log (the DBLog table).
    /// </summary>
    public static class Analytics
    {
        public static void TrackEvent(string name)
        {
            using (var db = new SQLiteDb())
                _ = db.WriteDBlog(name, 1);
        }
    }
}
