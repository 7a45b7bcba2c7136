using System;
using System.Text;

namespace CRM.Helpers
{
    public static class ClassHelper
    {
        /// <summary>
        /// The UTF-8 bytes of the text in Base64, as the web service reads its queries.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }
    }
}
