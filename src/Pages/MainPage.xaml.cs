/*
 * Runs the app's main screen: a side drawer holding a menu, a language picker and sign-in/out
 * buttons, and a content area whose view depends on viewType. OnAppearing and menu taps set
 * viewType and call SetDetailView, which shows a busy view, fetches data through the shared Client
 * and swaps in the matching view. Settings.RTL and Settings.LoggedIN are read on every setup pass,
 * so signing out or changing language rebuilds the drawer labels and reloads the content. A
 * language change re-inflates the whole XAML tree before setting it up again.
 */
using System;
using System.Collections.Generic;
using Welvitia.Helpers;
using Welvitia.Models;
using Welvitia.Services;
using Welvitia.Views;
using Syncfusion.ListView.XForms;
using Syncfusion.SfNavigationDrawer.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : ContentPage
	{
		Client _client;
		/// <summary>
		/// Set by the constructor and by menu taps; SetDetailView reads it to choose what to show.
		/// </summary>
		public ViewType viewType;

		public MainPage(Client client, ViewType vt)
		{
			_client = client;
			InitializeComponent();
			if (Device.RuntimePlatform == Device.iOS)
			{
				iosPadding.IsVisible = true;
			}
			// Only the drawer is set up here; content is loaded by OnAppearing when the page is
			// shown.
			Initialize();			
			viewType = vt;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			Initialize();
			// A guest who comes back from the sign-in page without signing in is shown the
			// catalogue, as the back button on that page does, and is not sent there again.
			if (viewType == ViewType.Orders && !Settings.LoggedIN)
			{
				viewType = ViewType.Individuals;
			}
			await SetDetailView();
		}

		/// <summary>
		/// Replaces the content twice: first with a BusyView while the Client call is awaited, then
		/// with the loaded view. A viewType with no case here, such as Landing, leaves the BusyView
		/// in place.
		/// </summary>
		async System.Threading.Tasks.Task SetDetailView()
		{
			contentView.Content = new BusyView();
			switch (viewType)
			{
				case ViewType.Individuals:
					var catalogItems = await _client.GetCatalogItems(0);
					contentView.Content = new CatalogView(_client, catalogItems);
					break;
				case ViewType.Corporates:
					// Corporates and About both render a ProductView and differ only in the
					// product id they fetch.
					var productId = 5;
					var product = await _client.GetProductById(productId);
					contentView.Content = new ProductView(product, _client);
					break;
				case ViewType.About:
					var aboutPageId = 6;
					var aboutProduct = await _client.GetProductById(aboutPageId);
					contentView.Content = new ProductView(aboutProduct, _client);
					break;
				case ViewType.Orders:
					if (Settings.LoggedIN)
					{						
						var items = await _client.GetOrders();
						contentView.Content = new OrdersView(items, _client);
					}
					else
					{
						// A guest is pushed to sign in instead, and the BusyView stays until this
						// page reappears and OnAppearing runs this method again.
						await Navigation.PushAsync(new SignInPage(_client));
					}
					break;
			}
		}
		/// <summary>
		/// Each call overwrites the drawer side, language selection, menu and button labels and
		/// visibility from Settings, so it can run repeatedly.
		/// </summary>
		private void Initialize()
		{
			navigationDrawer.Position = Settings.RTL ? Position.Right: Position.Left;
			lang.ItemsSource = new List<string> { "English", "عربي" };
			// Index 1 is the second list entry, which Lang_SelectionChanged treats as
			// right-to-left.
			lang.SelectedIndex = Settings.RTL ? 1 : 0;
			hamburgerButton.Image = (FileImageSource)ImageSource.FromFile("menu.png");
			listView.ItemsSource = GetMenuItems();
			Login.IsVisible = !Settings.LoggedIN;
			Login.Text = Settings.RTL ? "تسجيل الدخول" : "Sign In";
			Logout.IsVisible = Settings.LoggedIN;
			Logout.Text = Settings.RTL ? "تسجيل الخروج" : "Sign Out";
		}

		/// <summary>
		/// Builds a new list on each call. Both languages hold the same five ViewTypes in the same
		/// order, and only the titles differ.
		/// </summary>
		static List<MainMenuItem> GetMenuItems()
		{
			if (!Settings.RTL)
			{
				return new List<MainMenuItem>
				{
					new MainMenuItem {ViewType = ViewType.Landing, Title = "Home", Icon = "about.png"},
					new MainMenuItem {ViewType = ViewType.Individuals, Title = "Individuals", Icon = "individual.png"},
					new MainMenuItem {ViewType = ViewType.Corporates, Title = "Corporates", Icon = "corporate.png"},
					new MainMenuItem {ViewType = ViewType.Orders, Title = "My Orders", Icon = "order.png"},
					new MainMenuItem {ViewType = ViewType.About, Title = "About Us", Icon = "about.png"},
				};
			}

			return new List<MainMenuItem>
			{
				new MainMenuItem {ViewType = ViewType.Landing, Title = "الرئيسية", Icon = "about.png"},
				new MainMenuItem {ViewType = ViewType.Individuals, Title = "الأفراد", Icon = "individual.png"},
				new MainMenuItem {ViewType = ViewType.Corporates, Title = "الشركات", Icon = "corporate.png"},
				new MainMenuItem {ViewType = ViewType.Orders, Title = "مشترياتي", Icon = "order.png"},
				new MainMenuItem {ViewType = ViewType.About, Title = "عن شركتنا", Icon = "about.png"},
			};
		}

		void HamburgerButton_Clicked(object sender, System.EventArgs e)
		{
			navigationDrawer.ToggleDrawer();
		}

		async void ListView_ItemTappedAsync(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			// The drawer was open when the item was tapped, so toggling closes it before the new
			// content loads.
			navigationDrawer.ToggleDrawer();
			if (e.ItemData is MainMenuItem item)
            {
				if (item.ViewType == ViewType.Landing)
				{
					// Home returns to the root of the navigation stack instead of loading a view
					// into this page.
					await Navigation.PopToRootAsync();
				}
				else
				{
					viewType = item.ViewType;
					await SetDetailView();
				}
			}
		}

		async void Logout_Clicked(object sender, System.EventArgs e)
		{
			// The session is replaced with a guest token before reloading, so the current view is
			// fetched as a guest; in Orders, SetDetailView then pushes the sign-in page.
			Settings.LoggedIN = false;
			Login.IsVisible = true;
			Logout.IsVisible = false;
			Settings.Token = (await _client.GetGuestToken()).Token;
			await SetDetailView();
		}

		async void Login_Clicked(object sender, System.EventArgs e)
		{
			navigationDrawer.ToggleDrawer();
			await Navigation.PushAsync(new SignInPage(_client));
		}

		async void Lang_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
		{
			try
			{
				// Index 1 selects right-to-left, and any other index selects left-to-right.
				var isRTL = e.Index == 1;
				// Setting SelectedIndex inside Initialize raises this event again; this check stops
				// that from toggling the language a second time and looping.
				if (Settings.RTL == isRTL)
                {
					return;
                }
				Settings.RTL = !Settings.RTL;
				if (Settings.LoggedIN)
				{
					// A signed-in user's language is also sent through the Client, 2 for
					// right-to-left and 1 otherwise, while a guest only waits briefly.
					await _client.SetLanguage(Settings.RTL ? 2 : 1);
				}
				else
				{
					await System.Threading.Tasks.Task.Delay(300);
				}				
				FlowDirection = Settings.RTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
				// Rebuilding the XAML tree here re-creates every named control, so the drawer,
				// list and footer must be set up again afterwards; the iOS padding and Initialize
				// calls below depend on this order.
				// Compiled XAML keeps the page's name scope, so it is cleared first or the second
				// run finds every name already registered.
				ClearValue(Xamarin.Forms.Internals.NameScope.NameScopeProperty);
				InitializeComponent();
				if (Device.RuntimePlatform == Device.iOS)
				{
					iosPadding.IsVisible = true;
				}
				Initialize();
				await SetDetailView();
			}
			catch (Exception ee)
            {
				// Any failure is shown in an alert, but Settings.RTL has already been flipped by
				// then.
				await DisplayAlert("exceptio", ee.Message, "ok");
            }
			
		}

		void navigationDrawer_Toggled(object sender, Syncfusion.SfNavigationDrawer.XForms.ToggledEventArgs e)
		{
		}
	}
}
