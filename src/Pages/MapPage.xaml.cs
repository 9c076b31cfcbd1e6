/*
 * Lets the user choose a service location on a map for one product's order, then hands the client,
 * product and form values to TOSPage. On first appearance it reads the device position, centres a
 * new map there and writes "latitude longitude" into the last form value. Each long press then
 * moves a single pin and overwrites that same value. If the location cannot be read, an alert is
 * shown and navigation returns to the Orders view.
 */
using Welvitia.Data;
using Welvitia.Helpers;
using Welvitia.Models;
using Welvitia.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapPage : ContentPage
	{
		private Client client;
		private Product product;
		private Xamarin.Forms.GoogleMaps.Map map;
		/// <summary>
		/// Its last entry receives the location text, so the list must hold at least one entry.
		/// </summary>
		private List<FormValue> attributes;

		public MapPage(Client client, Product product, List<FormValue> attributes,double total)
		{
			InitializeComponent();
			this.client = client;
			this.product = product;
			this.attributes = attributes;
			productName.Text = product.Name;
			// The total is truncated, not rounded: 12.9 shows as "12".
			price.Text = ((int)total).ToString();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// The map is built on the first appearance only, so returning to this page keeps its
			// one map, its pin and the chosen location.
			if (map == null)
				await Initialize();
		}

		public async System.Threading.Tasks.Task Initialize()
        {
			try
			{
				var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best));
				// The map is centred on the device with a 0.01-degree span of latitude and of
				// longitude.
				var span = new Xamarin.Forms.GoogleMaps.MapSpan(new Xamarin.Forms.GoogleMaps.Position(location.Latitude, location.Longitude), 0.01, 0.01);
				map = new Xamarin.Forms.GoogleMaps.Map();
				map.MoveToRegion(span, false);
				mapGrid.Children.Add(map);
				map.MyLocationEnabled = true;
				map.MapLongClicked += Map_MapLongClicked;
				// The device position is the default, so a location is stored even if the user
				// never long-presses.
				attributes[attributes.Count - 1].Value = location.Latitude + " " + location.Longitude;
			}
			catch (FeatureNotSupportedException)
			{
				await Application.Current.MainPage.DisplayAlert("Location", "We can not proceed device with gps is required!", "ok");
				await NavigationService.PopToMainPage(Views.ViewType.Orders);
			}
			catch (PermissionException)
			{
				await Application.Current.MainPage.DisplayAlert("Location", "We can not proceed access to location is required!", "ok");
				await NavigationService.PopToMainPage(Views.ViewType.Orders);
			}
			catch (Exception e)
			{
				// Any other failure shows its message and leaves the page the same way.
				await Application.Current.MainPage.DisplayAlert("Location", e.Message, "ok");
				await NavigationService.PopToMainPage(Views.ViewType.Orders);
            }
		}

		private void Map_MapLongClicked(object sender, Xamarin.Forms.GoogleMaps.MapLongClickedEventArgs e)
		{
			// At most one pin exists: the first long press adds it and later ones move it.
			if (map.Pins.Count == 0)
			{
				// The label's language follows Settings.RTL.
				Xamarin.Forms.GoogleMaps.Pin pin = new Xamarin.Forms.GoogleMaps.Pin { Position = e.Point, Label = Settings.RTL ? "موقع تقديم الخدمة" : "Selected Location" };
				map.Pins.Add(pin);
			}
			else
			{
				map.Pins[0].Position = e.Point;
			}

			attributes[attributes.Count - 1].Value = e.Point.Latitude + " " + e.Point.Longitude;
		}

		private async void Button_Clicked(object sender, EventArgs e)
		{
			// The same attributes list is passed on, carrying the location that was set last.
			await Navigation.PushAsync(new TOSPage(client, product, attributes));
		}
	}
}
