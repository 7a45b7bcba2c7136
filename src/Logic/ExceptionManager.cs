using System;

namespace CRM.Logic
{
    public static class ExceptionManager
    {
        /// <summary>
        /// What went wrong, as the user is told: the message of the first cause.
        /// </summary>
        public static string GetDescription(Exception ex)
        {
            return ex.GetBaseException().Message;
        }
    }
}
