namespace CRM.Models
{
    public class AppConstants
    {
        /// <summary>
        /// The kind of client application that signs in to the CRM service.
        /// </summary>
        public enum ClientType
        {
            CRM_ANDROID
        }
    }
}
