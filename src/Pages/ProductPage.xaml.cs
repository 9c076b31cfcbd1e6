/*
 * Shows a busy placeholder until the page first appears, then fetches one product through the
 * given client and swaps in a view of it.
 */
using System;
using Welvitia.Models;
using Welvitia.Services;
using Welvitia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Welvitia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductPage : ContentPage
    {
        Client client;
        int productId;
        /// <summary>
        /// Stays null until a fetch returns a product, so OnAppearing uses it to decide whether to
        /// load.
        /// </summary>
        Product product = null;
        public ProductPage(Client client, int productId)
        {
            InitializeComponent();
            Content = new Views.BusyView();
            this.client = client;
            this.productId = productId;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // If the fetch returns null, product stays null and the next appearance fetches again.
            if (product == null) {
                // try to fetch the product
                product = await client.GetProductById(productId);
                Content = new Views.ProductView(product, client);
            }
          
        }
     }
}
