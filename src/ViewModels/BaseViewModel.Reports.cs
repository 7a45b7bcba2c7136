using System;

namespace CRM.ViewModels
{
    public partial class BaseViewModel
    {
        /// <summary>
        /// The month the reports show first: the current one.
        /// </summary>
        protected DateTime CurrentMonthReport()
        {
            return DateTime.Today;
        }
    }
}
