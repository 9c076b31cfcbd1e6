// Stand-in for Syncfusion.Licensing, which no registry serves (Syncfusion's packages need a paid
// licence). It cannot check a licence key, so it takes every key as not valid: the first control
// made prints once that no valid licence is registered, and the controls go on working.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Syncfusion.SfNavigationDrawer.XForms")]
[assembly: InternalsVisibleTo("Syncfusion.SfListView.XForms")]
[assembly: InternalsVisibleTo("Syncfusion.Buttons.XForms")]
[assembly: InternalsVisibleTo("Syncfusion.SfBusyIndicator.XForms")]
[assembly: InternalsVisibleTo("Syncfusion.SfPopupLayout.XForms")]
[assembly: InternalsVisibleTo("Syncfusion.SfCalendar.XForms")]

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static string licenseKey;
        static bool noticeShown;

        public static void RegisterLicense(string key)
        {
            licenseKey = key;
        }

        /// <summary>
        /// Called by every control as it is made; no key passes, so the notice is printed once.
        /// </summary>
        internal static void ControlCreated()
        {
            if (noticeShown)
            {
                return;
            }
            noticeShown = true;
            Console.WriteLine(licenseKey == null
                ? "Syncfusion licence: no licence key is registered"
                : "Syncfusion licence: no valid licence is registered");
        }
    }
}
