// Stand-in for Syncfusion's popup (Syncfusion.SfPopupLayout.XForms), which no registry serves.
// Show() opens it over the current page without adding it to any page: its content is made from
// PopupView.ContentTemplate, and the device shows the open popup (Current) on top.
using System;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class PopupView : ContentView
    {
        public DataTemplate ContentTemplate { get; set; }

        public bool ShowHeader { get; set; } = true;

        public bool ShowFooter { get; set; } = true;

        public bool ShowCloseButton { get; set; } = true;
    }

    public class SfPopupLayout
    {
        public SfPopupLayout()
        {
            SyncfusionLicenseProvider.ControlCreated();
        }

        /// <summary>
        /// The popup now open over the page, if any.
        /// </summary>
        public static SfPopupLayout Current { get; private set; }

        public event EventHandler Opened;

        public event EventHandler Closed;

        public PopupView PopupView { get; } = new PopupView();

        public bool IsOpen { get; private set; }

        public void Show()
        {
            PopupView.Content = PopupView.ContentTemplate?.CreateContent() as View;
            IsOpen = true;
            Current = this;
            Opened?.Invoke(this, EventArgs.Empty);
        }

        public void Dismiss()
        {
            IsOpen = false;
            if (Current == this)
            {
                Current = null;
            }
            PopupView.Content = null;
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
