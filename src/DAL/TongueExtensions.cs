namespace CRM.DAL
{
    public static class TongueExtensions
    {
        /// <summary>
        /// The text of a message key: its words are joined by '_' ("Credenciales_incorrectas").
        /// </summary>
        public static string Translate(string key)
        {
            return key.Replace('_', ' ');
        }
    }
}
