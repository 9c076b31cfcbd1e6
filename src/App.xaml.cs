/*
 * Sets the app up on construction: fixes the default thread culture, starts App Center analytics
 * and crash reporting, registers the Syncfusion license, loads the XAML and takes the root page
 * from NavigationService. The lifecycle overrides do nothing.
 */
using Welvitia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Globalization;
using Syncfusion.Licensing;

namespace Welvitia
{
    public partial class App : Application
    {

        public Services.Client client;

        public App()
        {
            
            // Threads without an explicitly set culture then format numbers and dates as en-US,
            // whatever the device locale.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");

            AppCenter.Start("ios=YOUR-APP-CENTER-APP-SECRET;",
                   typeof(Analytics), typeof(Crashes));

            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            InitializeComponent();

            MainPage = NavigationService.GetRoot();

        }



        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
