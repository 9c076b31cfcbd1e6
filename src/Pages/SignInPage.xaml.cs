/*
 * Runs a sign-in form whose placeholders and button texts are chosen by Settings.RTL. Pressing
 * return in the email field moves focus to the password field. Pressing return in the password
 * field, or tapping the sign-in button, runs SignIn. SignIn checks both fields for content, calls
 * LoginAsync on the shared Client and, when a token comes back, stores the token, email and full
 * name in Settings before leaving the page. The back button sets the main page's view type before
 * the default back handling.
 */
using System;
using Welvitia.Models;
using Welvitia.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welvitia.Helpers;
using Welvitia.Views;

namespace Welvitia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPage : ContentPage
    {
        public SignInPage(Client client)
        {
            _client = client;
            InitializeComponent();
            // Named XAML elements exist only after InitializeComponent, so these setups must
            // follow it.
            Email.ReturnCommand = new Command(() => Password.Focus());
            Email.Placeholder = Settings.RTL ? "البريد الالكتروني" : "Email";
            Email.Keyboard = Keyboard.Email;
            Password.ReturnCommand = new Command(async () => await SignIn());
            Password.Placeholder = Settings.RTL ? "كلمة المرور" : "Password";
            logInBtn.Text = Settings.RTL ? "تسجيل الدخول" : "Sign In";
            signUpBtn.Text = Settings.RTL ? "مستخدم جديد" : "New User";
            forgetPasswordBtn.Text = Settings.RTL ? "نسيت كلمة المرور؟" : "Forget password?";

        }

        /// <summary>
        /// Passed on to SignUpPage, so both pages use the same client instance.
        /// </summary>
        private Client _client;
        private async void SignUpButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SignUpPage(_client));
        }

        private async void SignInButton_Clicked(object sender, EventArgs e)
        {
            await SignIn();
        }
        private async Task SignIn()
        {
            // Only null or empty input is rejected, and any other text goes straight to
            // LoginAsync.
            if (string.IsNullOrEmpty(Email.Text))
            {
                error.Text = "You Should Enter Valid Email";
                return;
            }
            if (string.IsNullOrEmpty(Password.Text))
            {
                error.Text = "You Should Enter Valid Password";
                return;
            }
            var customer = await _client.LoginAsync(Email.Text, Password.Text);
            // A non-empty Token is the only success signal, and with any other result the page
            // stays open with an error.
            if (!string.IsNullOrEmpty(customer.Token))
            {
                Settings.LoggedIN = true;
                Settings.Token = customer.Token;
                Settings.Email = customer.Email;
                Settings.Name = customer.FirstName + " " + customer.LastName;
                // This pops from the application's main navigation stack, returning to the page
                // beneath this one.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            else
            {
                error.Text = "User Name and/or Passord is invalid";
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.store.example/passwordrecovery"));
        }

        protected override bool OnBackButtonPressed()
        {
            // Takes the page at position 1 of the main navigation stack as MainPage, and sets its
            // viewType to Individuals before the base handler pops this page.
            var mainPage = Application.Current.MainPage.Navigation.NavigationStack[1] as MainPage;
            mainPage.viewType = ViewType.Individuals;
            return base.OnBackButtonPressed();
        }
    }
}
