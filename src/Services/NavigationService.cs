/*
 * Static helpers that act on the navigation stack of App.Current.MainPage, which GetRoot builds as
 * a navigation page rooted at the landing page.
 */
using Welvitia.Helpers;
using Welvitia.Pages;
using Welvitia.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welvitia.Services
{
    public static class NavigationService
    {
        /// <summary>
        /// Expects a MainPage at stack index 1 and sets its view type, then pops from the top until
        /// two pages remain; a stack of 5 pops three times.
        /// </summary>
        public static async Task PopToMainPage(ViewType viewType)
        {
            (App.Current.MainPage.Navigation.NavigationStack[1] as MainPage).viewType = viewType;
            for (int i = App.Current.MainPage.Navigation.NavigationStack.Count - 1; i > 1; i--)
            {
                await App.Current.MainPage.Navigation.PopAsync();
            }
        }

        public static NavigationPage GetRoot()
        {
            return new NavigationPage(new LandingPage())
            {
                BarBackgroundColor = Color.FromHex("#00857C"),
                FlowDirection = Settings.RTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                BarTextColor = Color.White,
            };
        }

        public static async Task PopTwice()
        {
            await App.Current.MainPage.Navigation.PopAsync();
            await App.Current.MainPage.Navigation.PopAsync();

        }
    }
}
