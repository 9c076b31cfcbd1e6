/*
 * Shows an order's line items and, depending on whether the order is picked up in store and on its
 * status, a payment area below them. OnAppearing and pull-to-refresh both run Init. Init fetches
 * the order through the client, reflows each item's attribute text, sets visit states, binds the
 * list and rebuilds the btns container. For pending pickup orders, the confirm button lets the
 * user pick a photo, and SendEmail mails it as an attachment over SMTP using the host, port and
 * password from Settings. SendEmail reads the Id from orderDetail, which Init sets, so it depends
 * on an earlier Init having finished.
 */
using System;
using System.Net;
using System.Net.Mail;
using Plugin.Media;
using Welvitia.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welvitia.Models;
using Welvitia.Helpers;

namespace Welvitia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetailPage : ContentPage
    {
        private readonly Client client;
        private readonly int orderId;
        /// <summary>
        /// Already formatted text, put as it is into the transfer instructions.
        /// </summary>
        private readonly string total;
        /// <summary>
        /// Stays null until the first fetch in Init completes, and is replaced on each refresh.
        /// </summary>
        private OrderDetail orderDetail;
        public OrderDetailPage(Client client,int orderId,string total)
        {
            InitializeComponent();
            this.client = client;
            this.orderId = orderId;
            this.total = total;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Init();
        }
        private async Task Init()
        {
            orderDetail = await client.GetOrderDetails(orderId);
            foreach (var item in orderDetail.Items)
            {
                // The split uses the literal HTML line break, and StringSplitOptions.None keeps
                // empty pieces, so "a<br /><br />b" gives "a", "", "b" and a blank line.
                var lines = item.AttributeInfo.Split(new string[] { "<br />" }, StringSplitOptions.None);
                item.AttributeInfo = "";
                // Items with this Sku get their VisitState emptied, but the loop below still
                // overwrites it when the item's index is below Shipments.Length.
                if (item.Sku == "ajel")
                {
                    item.VisitState = "";
                }
                foreach (var line in lines)
                {
                    // Each piece, the last one included, gets a trailing newline, so "a<br />b"
                    // becomes "a", newline, "b", newline.
                    item.AttributeInfo += line + Environment.NewLine ;
                }

            }
            // Marks the first Shipments.Length items as visited, by position, as far as there are
            // items.
            for (int i = 0; i < orderDetail.Shipments.Length && i < orderDetail.Items.Length; i++)
            {
                orderDetail.Items[i].VisitState = Settings.RTL ? "حالة الزيارة: تمت" : "Visit Stataus: Compelete";
            }
            listview.ItemsSource = orderDetail.Items;
            if (orderDetail.PickUpInStore)
            {
                // The status is compared against both English and Arabic text, so either localized
                // form counts as pending.
                if (orderDetail.OrderStatus == "Pending" || orderDetail.OrderStatus == "قيد الانتظار")
                {
                    // Clearing first stops repeated Init runs (each appearance or refresh) from
                    // stacking duplicate labels and buttons.
                    btns.Children.Clear();
                    var lbl = new Label()
                    {
                        Text = Settings.RTL ? "من فضلك حول " + total + "لأحد الحسابات التالية" + Environment.NewLine + "بنك البلاد : SA0000000000000000000001" + Environment.NewLine + "البنك الراجحي : SA0000000000000000000002" + Environment.NewLine + "البنك الفرنسي: SA0000000000000000000003" : "Please Transfere " + total + " to any of these accounts: " + Environment.NewLine + "Al Belad Bank: SA0000000000000000000001" + Environment.NewLine + "Alrajhi Bank: SA0000000000000000000002" + Environment.NewLine + "French Bank: SA0000000000000000000003"};
                    var btn = new Button() { Text = "Confirm Payment" };
                    // Each Init run builds a new button with its own handler, so a click triggers
                    // exactly one photo pick.
                    btn.Clicked += Confirm_Clicked;
                    btns.Children.Add(lbl);
                    btns.Children.Add(btn);
                }
                else
                {
                    btns.Children.Clear();
                    var lbl = new Label() { HorizontalTextAlignment = TextAlignment.Center, Text = Settings.RTL? "تم تأكيد الدفع" : "Payment Confirmed" };
                    btns.Children.Add(lbl);
                }
            }
            else
            {
                btns.Children.Clear();
                var lbl = new Label() {  Text = Settings.RTL ? "سيتم مراجعة طلبك قبل الدفع" : "Your order is being reviewed" };
                btns.Children.Add(lbl);
            }

        }

        private async void Confirm_Clicked(object sender, EventArgs e)
        {
            // PickPhotoAsync gives null when the user cancels, and then nothing is sent.
            var image =  await CrossMedia.Current.PickPhotoAsync();
            if(image!=null)
            {
                SendEmail(image.Path);
            }
        }

        private void SendEmail(string path)
        {
            try
            {
                using MailMessage mail = new MailMessage();
                mail.From = new MailAddress("app@store.example");
                mail.To.Add("app@store.example");
                // The order id in the subject ties the received message to its order.
                mail.Subject = orderDetail.Id.ToString();
                mail.Body = "Confirm payment";

                // The file at path is attached, and disposing the MailMessage also disposes its
                // attachments.
                Attachment attachment = new Attachment(path);
                mail.Attachments.Add(attachment);

                using SmtpClient smtp = new SmtpClient(Settings.SmtpHost);
                smtp.Port = Settings.SmtpPort;
                smtp.Credentials = new NetworkCredential("app@store.example", Settings.SmtpPassword("app@store.example"));
                smtp.EnableSsl = true;
                smtp.Send(mail);
                DisplayAlert("", "mail Send", "Ok");

            }
            catch(Exception ex)
            {
                // Any failure, such as an unreadable file or an SMTP error, ends up here and is
                // shown to the user as the exception text.
                DisplayAlert("", ex.ToString(), "Ok");
            }
        }

        private async void listview_Refreshing(object sender, EventArgs e)
        {
            await Init();
            // EndRefresh comes after Init, so the refresh indicator stops only once the data has
            // been reloaded.
            listview.EndRefresh();
        }
    }
}
