// Stand-in for Syncfusion's busy indicator (Syncfusion.SfBusyIndicator.XForms), which no registry
// serves: a view that only shows that the app is busy.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes
    {
        Cupertino,
    }

    public class SfBusyIndicator : View
    {
        public SfBusyIndicator()
        {
            SyncfusionLicenseProvider.ControlCreated();
        }

        public AnimationTypes AnimationType { get; set; }

        public Color TextColor { get; set; }

        public double Duration { get; set; }
    }
}
