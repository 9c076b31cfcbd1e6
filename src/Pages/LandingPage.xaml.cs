/*
 * Decides the app's first screen: when online it fetches a guest token if none is stored, labels
 * the page in the chosen language and reveals the two view choices. Picking a view records it in
 * Settings and pushes MainPage with the same Client this page created. Switching language stores
 * the RTL flag and replaces the app's root page.
 */
using System;
using Welvitia.Helpers;
using Welvitia.Services;
using Welvitia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : ContentPage
    {
        /// <summary>
        /// Created once per page and handed to every MainPage pushed from here.
        /// </summary>
        Client _client;
        public LandingPage()
        {
            _client = new Client();
            InitializeComponent();

        }

        protected override async void OnAppearing()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Settings keeps the token, so later appearances skip the request.
                if (string.IsNullOrEmpty(Settings.Token))
                {
                    var guest = await _client.GetGuestToken();
                    Settings.Token = guest.Token;
                }
                #region ArLang
                // Only the button for the other language shows, e.g. RTL true shows En.
                Ar.IsVisible = !Settings.RTL;
                En.IsVisible = Settings.RTL;
                IndiText.Text = Settings.RTL ? "الأفراد" : "Individuals";
                CorpText.Text = Settings.RTL ? "الشركات" : "Corporates";
                #endregion
                // These choices are made visible only when online.
                Indi.IsVisible = true;
                Corp.IsVisible = true;

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Connection Error", "You Should connect to Internet", "Ok");
            }
            base.OnAppearing();
        }
        private async void Corp_Clicked(object sender, EventArgs e)
        {
            // 1 here and 0 for individuals match the ViewType passed to MainPage.
            Settings.CurrentView = 1;
            await Navigation.PushAsync(new MainPage(_client,ViewType.Corporates));
        }

        private async void Indi_Clicked(object sender, EventArgs e)
        {
            Settings.CurrentView = 0;
            await Navigation.PushAsync(new MainPage(_client, ViewType.Individuals));
        }
        private void En_Clicked(object sender, EventArgs e)
        {
            Settings.RTL = false;
            // Replacing MainPage discards this navigation stack.
            Application.Current.MainPage = NavigationService.GetRoot();
        }

        private void Ar_Clicked(object sender, EventArgs e)
        {
            Settings.RTL = true;
            Application.Current.MainPage = NavigationService.GetRoot();
        }
    }
}
