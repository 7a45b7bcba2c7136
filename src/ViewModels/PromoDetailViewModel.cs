/*
 * Shows one promotion chosen through the ItemId query value. The setter extracts a numeric id and
 * starts LoadPromotion. That method looks the promotion up in the local database and falls back to
 * the inherited AllPromotions. When online, it also fetches the image and fills a missing link for
 * a few fixed ids before notifying the view. CloseCommand goes back one page.
 */
using CRM.Dal;
using CRM.Models;
using CRM.Resx;
using CRM.Views;
using System;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class PromoDetailViewModel : BaseViewModel
    {
        private string itemId;
        private DBPromotion _promotion;
        private readonly Command _closeCommand;

        // BUILD IN
        public Command CloseCommand { get; }

        public PromoDetailViewModel()
        {
            _closeCommand = new Command(ExecuteCloseCommand);
            CloseCommand = _closeCommand;
        }

        private async void ExecuteCloseCommand()
        {
            await Shell.Current.GoToAsync("..");
        }

        // PUBLIC Fields
        public string ItemId
        {
            // A value containing SP_SEL is split on 'g' and its fourth piece is the id, so it
            // needs at least three 'g' characters; any other value must be the id itself. A null
            // value throws at Contains.
            set
            {
                itemId = value;

                if (value.Contains(BaseTextResources.SP_SEL))
                {
                    string[] fragment = value.Split('g');
                    LoadPromotion(fragment[3]);
                }
                else
                {
                    LoadPromotion(value);
                }
            }
        }
        public DBPromotion Promotion
        {
            get => _promotion;
            set => SetValue(ref _promotion, value);
        }

        /// <summary>
        /// async void, so the setter does not wait and IsBusy covers the load; int.Parse throws on
        /// non-numeric text, which lands in the catch below.
        /// </summary>
        private async void LoadPromotion(string promo)
        {
            try
            {
                IsBusy = true;

                int promoId = int.Parse(promo);

                DBPromotion item = await App.Database.GetPromotionAsync(promoId);

                // Runs before Promotion changes, so the update starts for the previously shown
                // promotion; on a first load _promotion is null and nothing starts.
                if (_promotion is not null)
                {
                    DBPromotionUpdate(_promotion.Id).Start();
                }

                // A promotion found nowhere leaves Promotion as it was.
                if (item == null)
                {
                    foreach (DBPromotion promoItem in AllPromotions)
                    {
                        if (promoItem.Id == promoId)
                        {
                            Promotion = promoItem;
                            break;
                        }
                    }
                }
                else
                {
                    Promotion = item;
                }

                if (IsConnected)
                {
                    if (Promotion != null)
                    {
                        // The image key is "PRO" plus the id, e.g. 12 gives "PRO12"; a null or
                        // empty answer shows NoImageBytes.
                        byte[] image = await GalleryManager.ImageFromWSGallery("PRO" + promoId);
                        Promotion.ImageBytes = (image != null && image.Length > 0) ? image : StringResources.NoImageBytes;

                        if (string.IsNullOrEmpty(Promotion.Link))
                        {
                            if (promoId == 203 || promoId == 204)
                            {
                                Promotion.Link = "https://www.company.example/news/promotion-enjoy.aspx";
                            }
                            else if (promoId == 205 || promoId == 214)
                            {
                                Promotion.Link = "https://www.company.example/news/promotion-press.aspx";
                            }
                        }
                        // ImageBytes and Link changed inside the same object, so the view is
                        // notified explicitly.
                        OnPropertyChanged(nameof(Promotion));

                        // _promotion now holds the loaded promotion, so this call targets the one
                        // on screen.
                        if (_promotion is not null)
                        {
                            DBPromotionUpdate(_promotion.Id).Start();
                        }
                    }
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                DBLog dBLog = new()
                {
                    IdUsuario = Constants.UserProfile.UserCode,
                    Modulo = "PromoDetailViewModel.cs",
                    Titulo = "ERROR en Task LoadPromotion()",
                    Descripcion = "Excepcion " + ex.Message
                };

                _ = await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);
                });
                IsBusy = false;
            }
        }

        /// <summary>
        /// Clears LoadAgain on the current PromoDetailPage; any other current page is left alone.
        /// </summary>
        private async void OnPromotionTapped()
        {
            try
            {
                if (CurrentPage is PromoDetailPage page)
                {
                    page.LoadAgain = false;
                }
            }
            catch (Exception ex)
            {
                DBLog dBLog = new()
                {
                    IdUsuario = Constants.UserProfile.UserCode,
                    Modulo = "PromoDetailViewModel.cs",
                    Titulo = "ERROR en Task TapGestureRecognizer_Tapped()",
                    Descripcion = "Excepcion " + ex.Message
                };

                await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);
            }
        }
    }
}
