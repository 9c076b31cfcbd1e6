/*
 * Shows a list of catalog entries; tapping one pushes a product page or a category page for its id
 * onto the main page's navigation stack, passing on the client given at construction.
 */
using Welvitia.Models;
using Welvitia.Pages;
using Welvitia.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogView : ContentView
    {
        private readonly Client client;

        public CatalogView(Client client, List<CatalogItem> catalogItems)
        {
            InitializeComponent();
            // The XAML-defined list exists only after InitializeComponent, so its items can be set
            // only after that call.
            this.catalog.ItemsSource = catalogItems;
            this.client = client;
        }

        private async void Catalog_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Taps on items that are not CatalogItem are ignored.
            if (!(e.ItemData is CatalogItem catalogItem))
            {
                return;
            }

            // IsProduct alone decides whether the entry opens as a product or as a category.
            if (catalogItem.IsProduct)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ProductPage(this.client, catalogItem.Id));
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushAsync(new CategoryPage(this.client, catalogItem.Id));
            }
        }
    }
}
