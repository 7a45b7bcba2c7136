/*
 * Signs the user in with Username, Password and the CRM Android client type while a loader is
 * shown. Catalogs are refreshed whether or not the login succeeds. On success it starts the move
 * to home, loads local data, resets user data, waits half a second, fetches remote data for the
 * user and requests pending changes, then closes the loader. On failure it shows an alert and
 * clears both fields.
 */
using CRM.DAL;
using CRM.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

using static CRM.Models.AppConstants;

namespace CRM.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private string _username;
        private string _password;
        public Command LoginCommand { get; }

        public LoginViewModel()
        {
            LoginCommand = new Command(OnLoginClicked);
        }

        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        async void OnLoginClicked(object obj)
        {
            await MainService.ShowLoader(TongueExtensions.Translate("Iniciando_sesión"));
            //Workaround para visualización del loader
            await Task.Delay(500);
            bool loggedIn = await MainService.CustomerService.LoginAsync(Username, Password, AppConstants.ClientType.CRM_ANDROID);
            await RefreshCatalogs();

            if (loggedIn)
            {
                // GoToHome is not awaited, so the data loading below starts while the route change
                // and the pop are still running.
                GoToHome();

                Backgrounder.LoadAllData();

                ResetUserData();

                await Task.Delay(500);

                // The remote fetch is scoped to the name just used to log in, whereas the home
                // reload passes an empty string.
                await Backgrounder.GetRemoteDataAsync(Username);

                Backgrounder.DoRequestPendingChange();
                
                await MainService.CloseLoader();
            }
            else
            {
                await MainService.CloseLoader();
                await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), TongueExtensions.Translate("Credenciales_incorrectas"), TongueExtensions.Translate("Aceptar"));
                
                // Clearing both through their setters notifies the bound entries, so the form
                // shows empty fields.
                Username = string.Empty;
                Password = string.Empty;
            }
        }

        /// <summary>
        /// async void and not awaited by the caller. The pop runs once the Shell route change is
        /// done.
        /// </summary>
        async void GoToHome()
        {
                await Shell.Current.GoToAsync("//home");
                await Shell.Current.Navigation.PopAsync();
        }
    }
}
