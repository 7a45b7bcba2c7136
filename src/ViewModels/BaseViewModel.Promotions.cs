using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public partial class BaseViewModel
    {
        /// <summary>
        /// The stored promotions.
        /// </summary>
        public IEnumerable<DBPromotion> AllPromotions => DBHelper.Database.Connection.Table<DBPromotion>().ToList();

        /// <summary>
        /// The page shown.
        /// </summary>
        public Page CurrentPage => Shell.Current?.CurrentPage;

        /// <summary>
        /// Marks the stored promotion as updated now; the task is returned unstarted.
        /// </summary>
        protected Task DBPromotionUpdate(int id)
        {
            return new Task(() => DBHelper.Database.Connection.Execute(
                "UPDATE DBPromotion SET UltimaActualizacion = ? WHERE Identificador = ?", DateTime.Now, id.ToString()));
        }
    }
}
