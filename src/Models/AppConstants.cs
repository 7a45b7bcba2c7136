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

        /// <summary>
        /// The CRM service's path (endpoint) of the lines.
        /// </summary>
        public const string PATH_LINE = "GetLinea";

        public static class SaleStatus
        {
            /// <summary>
            /// The close status of a sale won.
            /// </summary>
            public const int CERRADA_GANADO = 1;

            /// <summary>
            /// Stages of a sale (its status value): from CERRADO on, it is closed.
            /// </summary>
            public static class ETAPAS
            {
                public const int CERRADO = 5;
            }
        }
    }

    /// <summary>
    /// Whether a sale is new on the phone or an edited one.
    /// </summary>
    public enum enumState
    {
        nuevo,
        editado
    }

    /// <summary>
    /// Positions of the closing statuses in the close status list (ordered by Order).
    /// </summary>
    public enum CloseStatus
    {
        CERRADO_GANADO = 0,
        CERRADO_NO_GANADO = 1
    }
}
