/*
 * Shows a client's orders in a list alongside the signed-in user's name and email, opens a detail
 * page for a tapped order, and reloads the orders on pull-to-refresh. Each refresh replaces the
 * orders field, which the mail button also reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvitia.Helpers;
using Welvitia.Models;
using Welvitia.Pages;
using Welvitia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersView : ContentView
    {
        readonly Client client;
        List<Order> orders;
        public OrdersView(List<Order> orders, Client client)
        {
            this.client = client;
            this.orders = orders;
            // This must run before the listView, userName and userEmail controls are used, because
            // it creates them.
            InitializeComponent();
            listView.ItemsSource = orders;
            userName.Text = Settings.Name;
            userEmail.Text = Settings.Email;
        }
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Order order = listView.SelectedItem as Order;
            Application.Current.MainPage.Navigation.PushAsync(new OrderDetailPage(client,order.Id, order.OrderTotal));
            // Clearing the selection removes the row highlight after navigating.
            listView.SelectedItem = null;
        }
        void Button_Clicked(object sender, EventArgs e)
        {
            // Uses the first order in the current list, not the tapped one; an empty list gives an
            // empty subject.
            Device.OpenUri(new Uri($"mailto:app@shop.example?subject={orders.FirstOrDefault()?.Id}"));
        }
        async void listView_Refreshing(object sender, EventArgs e)
        {
            // Replacing the field keeps the mail button's first order in step with the refreshed
            // list.
            this.orders = await client.GetOrders();
            listView.ItemsSource = this.orders;
            // This stops the refresh spinner only after the new list is bound.
            listView.IsRefreshing = false;
        }
    }
}
