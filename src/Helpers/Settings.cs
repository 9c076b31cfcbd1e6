using Xamarin.Essentials;

namespace Welvitia.Helpers
{
    /// <summary>
    /// The app's settings, each kept with Preferences so that it survives a restart.
    /// </summary>
    public static class Settings
    {
        public static string Token
        {
            get => Preferences.Get(nameof(Token), string.Empty);
            set => Preferences.Set(nameof(Token), value);
        }

        public static string Email
        {
            get => Preferences.Get(nameof(Email), string.Empty);
            set => Preferences.Set(nameof(Email), value);
        }

        public static string Name
        {
            get => Preferences.Get(nameof(Name), string.Empty);
            set => Preferences.Set(nameof(Name), value);
        }

        public static bool RTL
        {
            get => Preferences.Get(nameof(RTL), false);
            set => Preferences.Set(nameof(RTL), value);
        }

        public static bool LoggedIN
        {
            get => Preferences.Get(nameof(LoggedIN), false);
            set => Preferences.Set(nameof(LoggedIN), value);
        }

        public static int CurrentView
        {
            get => Preferences.Get(nameof(CurrentView), 0);
            set => Preferences.Set(nameof(CurrentView), value);
        }

        public static string StoreUrl
        {
            get => Preferences.Get(nameof(StoreUrl), "https://www.store.example/");
            set => Preferences.Set(nameof(StoreUrl), value);
        }

        /// <summary>
        /// The guest account whose token a signed-out customer browses with.
        /// </summary>
        public static string MobUser
        {
            get => Preferences.Get(nameof(MobUser), "guest@store.example");
            set => Preferences.Set(nameof(MobUser), value);
        }

        public static string MobPass
        {
            get => Preferences.Get(nameof(MobPass), "guest-password");
            set => Preferences.Set(nameof(MobPass), value);
        }

        /// <summary>
        /// The key the store wants in every request's NST header.
        /// </summary>
        public static string NST
        {
            get => Preferences.Get(nameof(NST), "YOUR-NST-KEY");
            set => Preferences.Set(nameof(NST), value);
        }

        public static string SmtpHost
        {
            get => Preferences.Get(nameof(SmtpHost), "smtp.gmail.com");
            set => Preferences.Set(nameof(SmtpHost), value);
        }

        public static int SmtpPort
        {
            get => Preferences.Get(nameof(SmtpPort), 587);
            set => Preferences.Set(nameof(SmtpPort), value);
        }

        /// <summary>
        /// The password of a mail account the app sends from, set on the device: none is built in.
        /// </summary>
        public static string SmtpPassword(string account) => Preferences.Get(nameof(SmtpPassword) + ":" + account, string.Empty);
    }
}
