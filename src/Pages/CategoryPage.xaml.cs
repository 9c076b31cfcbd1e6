/*
 * Shows a BusyView placeholder on creation; each time the page appears, it loads the category's
 * catalog items through the client and replaces the placeholder with a CatalogView over them.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Welvitia.Models;
using Welvitia.Services;
using Welvitia.Views;

namespace Welvitia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategoryPage : ContentPage
	{
		readonly Client client;
		readonly int categoryId;

		public CategoryPage(Client client, int categoryId)
		{
			InitializeComponent();

			Content = new BusyView();

			this.client = client;
			this.categoryId = categoryId;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// Runs on every appearance, so the items are fetched again each time, and the previous
			// view stays until the new items arrive.
			var items = await this.client.GetCatalogItems(this.categoryId);
			Content = new CatalogView(this.client, items);
		}
	}
}
