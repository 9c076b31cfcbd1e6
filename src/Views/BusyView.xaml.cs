/*
 * Code-behind for a view whose compiled XAML layout the constructor loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BusyView : ContentView
	{
		public BusyView ()
		{
			InitializeComponent ();
        }
	}
}
