/*
 * Backs the home dashboard: the vendor's goal, sales and difference as formatted strings, plus a
 * data reload. LoadDataCommand sets IsBusy, which its CanExecute checks, and starts
 * ExecuteLoadDataCommand without awaiting it. That method shows the loader, posts UpdateVendorSale
 * to the main thread, calls Backgrounder.LoadAllData and awaits the remote fetch. It then clears
 * IsBusy and closes the loader in a finally block. UpdateVendorSale waits 350 ms before reading
 * the vendor record, so its figures may land before or after the remote fetch ends.
 */
using CRM.DAL;
using CRM.Models;
using CRM.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using static CRM.Models.AppConstants;

namespace CRM.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        public Command SettingsCommand { get; }
        public Command LoadDataCommand => loadDataCommand;
        /// <summary>
        /// Last vendor record read by UpdateVendorSale; it is set and read only inside that
        /// method's main-thread callback.
        /// </summary>
        private DBVendorSale VendorSale;

        private string _totalGoal;
        private string _totalSale;
        private string _difference;
        private string _lastUpdate;
        private readonly Command loadDataCommand;
        public string _version;


        public HomeViewModel()
        {
            SettingsCommand = new Command(OnSettingsClick);
            // IsBusy stays set until ExecuteLoadDataCommand, async void and not awaited, ends the
            // load; the page runs the command only when CanExecute allows it.
            loadDataCommand = new Command(
                execute: () =>
                {
                    this.OnPropertyChanged("DataTypeClient");
                    this.OnPropertyChanged("DataFamily");
                    this.IsBusy = true;
                    ExecuteLoadDataCommand();
                },
                canExecute: () =>
                {
                    return !this.IsBusy;
                }
                );
        }

        /// <summary>
        /// Fire-and-forget: the caller does not wait for the figures. SaleGoal is formatted without
        /// a null check, while a null SaleAmount or Difference is shown as "0".
        /// </summary>
        private void UpdateVendorSale()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                //Workaround para asegurar la actualización
                await Task.Delay(350);
                this.VendorSale = await DataStore.GetCustomAsync();

                // When the culture's decimal separator appears in the number, the five-group
                // pattern is used; otherwise the four-group one. Both formats drop the fraction
                // and round. A value of 0 formats to "0".
                var decimalSeparatorIndex = this.VendorSale.SaleGoal.ToDecimal().ToString().IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                // Example with a "." decimal and "," group separator: a goal of 1234567.89
                // contains the separator, takes the five-group pattern and shows as "1,234,568".
                if (decimalSeparatorIndex != -1)
                    this.TotalGoal = this.VendorSale.SaleGoal.ToDecimal().ToString("###,###,###,###,##0");
                else
                    this.TotalGoal = this.VendorSale.SaleGoal.ToDecimal().ToString("###,###,###,##0");

                if (this.VendorSale.SaleAmount != null)
                {
                    decimalSeparatorIndex = this.VendorSale.SaleAmount.ToDecimal().ToString().IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                    if (decimalSeparatorIndex != -1)
                        this.TotalSale = this.VendorSale.SaleAmount.ToDecimal().ToString("###,###,###,###,##0");
                    else
                        this.TotalSale = this.VendorSale.SaleAmount.ToDecimal().ToString("###,###,###,##0");
                }
                else
                    this.TotalSale = 0.ToString();

                if (this.VendorSale.Difference != null)
                {
                    decimalSeparatorIndex = this.VendorSale.Difference.ToDecimal().ToString().IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                    if (decimalSeparatorIndex != -1)
                        this.Difference = this.VendorSale.Difference.ToDecimal().ToString("###,###,###,###,##0");
                    else
                        this.Difference = this.VendorSale.Difference.ToDecimal().ToString("###,###,###,##0");
                }
                else
                    this.Difference = 0.ToString();
            });
        }

        private async void OnSettingsClick(object obj)
        {
            await Shell.Current.GoToAsync($"//{nameof(SettingsPage)}");
        }

        public string TotalGoal
        {
            get => _totalGoal;
            set => SetProperty(ref _totalGoal, value);
        }

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public string TotalSale
        {
            get => _totalSale;
            set => SetProperty(ref _totalSale, value);
        }

        public string Difference
        {
            get => _difference;
            set => SetProperty(ref _difference, value);
        }

        public string LastUpdate
        {
            get => _lastUpdate;
            set => SetProperty(ref _lastUpdate, value);
        }

        /// <summary>
        /// async void, so the command cannot observe a failure after an await; the finally block
        /// still clears IsBusy and closes the loader.
        /// </summary>
        async void ExecuteLoadDataCommand()
        {
            try
            {
                await MainService.ShowLoader("Loading data");
                UpdateVendorSale();// Actualizamos
                Backgrounder.LoadAllData();

                await Backgrounder.GetRemoteDataAsync(String.Empty);
            }
            finally
            {
                // Cleared before the loader is closed, so CanExecute allows the next load even if
                // CloseLoader throws.
                this.IsBusy = false;
                await MainService.CloseLoader();
            }
        }
    }
}
