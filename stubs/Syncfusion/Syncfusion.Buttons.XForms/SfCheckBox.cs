// Stand-in for Syncfusion's check box (Syncfusion.Buttons.XForms), which no registry serves:
// unchecked at first, and every change of IsChecked, by a tap or by code, raises StateChanged.
using System;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; }
    }

    public class SfCheckBox : View
    {
        bool? isChecked = false;

        public SfCheckBox()
        {
            SyncfusionLicenseProvider.ControlCreated();
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                StateChanged?.Invoke(this, new StateChangedEventArgs(value));
            }
        }
    }
}
