// Stand-in for Syncfusion's navigation drawer (Syncfusion.SfNavigationDrawer.XForms), which no
// registry serves. It is built from Xamarin.Forms views: the drawer panel, with its header, content
// and footer, shows beside the main content while the drawer is open.
using System;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfNavigationDrawer.XForms
{
    public enum Position
    {
        Left,
        Right,
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool isOpen)
        {
            IsOpen = isOpen;
        }

        public bool IsOpen { get; }
    }

    public class SfNavigationDrawer : ContentView
    {
        readonly ContentView main = new ContentView();
        readonly ContentView header = new ContentView();
        readonly ContentView drawerContent = new ContentView();
        readonly ContentView footer = new ContentView();
        readonly StackLayout drawer;
        Position position;

        public SfNavigationDrawer()
        {
            SyncfusionLicenseProvider.ControlCreated();
            drawer = new StackLayout { IsVisible = false, Children = { header, drawerContent, footer } };
            // The panel only appears beside the main content, without the slide in Syncfusion's
            // drawer.
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { drawer, main } };
        }

        public event EventHandler<ToggledEventArgs> Toggled;

        public View ContentView { get => main.Content; set => main.Content = value; }

        public View DrawerHeaderView { get => header.Content; set => header.Content = value; }

        public View DrawerContentView { get => drawerContent.Content; set => drawerContent.Content = value; }

        public View DrawerFooterView { get => footer.Content; set => footer.Content = value; }

        public double DrawerWidth { get => drawer.WidthRequest; set => drawer.WidthRequest = value; }

        public double DrawerHeaderHeight { get => header.HeightRequest; set => header.HeightRequest = value; }

        public double DrawerFooterHeight { get => footer.HeightRequest; set => footer.HeightRequest = value; }

        /// <summary>
        /// IsOpen is read-only here and changes only through ToggleDrawer, unlike Syncfusion's
        /// drawer, where IsOpen is a settable property that opens or closes it.
        /// </summary>
        public bool IsOpen => drawer.IsVisible;

        public Position Position
        {
            get => position;
            set
            {
                position = value;
                var layout = (StackLayout)Content;
                layout.Children.Remove(drawer);
                layout.Children.Insert(value == Position.Left ? 0 : 1, drawer);
            }
        }

        public void ToggleDrawer()
        {
            drawer.IsVisible = !drawer.IsVisible;
            Toggled?.Invoke(this, new ToggledEventArgs(IsOpen));
        }
    }
}
