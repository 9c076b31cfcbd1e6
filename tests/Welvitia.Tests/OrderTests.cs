/*
 * Covers the orders side for a signed-in customer: the order list, its details and payment states,
 * mailing a payment photo, and the contact form reached from the Corporates page. Tests change
 * store data mid-test and refresh the list, so the screen can be checked against the new data.
 * session.Mails holds what the app sent.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Welvitia.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Returns an open, signed-in session already on My Orders. The caller owns it and must
        /// dispose it.
        /// </summary>
        static Session SignedInOnOrders()
        {
            var session = new Session();
            session.SignIn();
            session.Tap("menu.png");
            session.Tap("label: My Orders");
            return session;
        }

        [Fact]
        public void J14_my_orders_asks_a_guest_to_sign_in()
        {
            using var session = new Session();
            // A guest choosing My Orders is sent to sign in first, and a successful sign-in lands
            // on the list.
            session.OpenFromDrawer("label: My Orders");
            Assert.Contains("page: SignInPage", session.Screen);
            session.SubmitSignIn();
            Assert.Contains("label: 1003", session.Screen);
        }

        [Fact]
        public void J14_my_orders_lists_the_customer_and_the_orders_upper_cased()
        {
            using var session = SignedInOnOrders();
            var screen = session.Screen;
            Assert.Contains("label: Sara Ahmed", screen);
            Assert.Contains("label: " + Session.Email, screen);
            Assert.Contains("list (pull to refresh):", screen);
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("row:")));
            // The newest order is listed first, and statuses are shown upper-cased.
            Assert.True(screen.IndexOf("label: 1003") < screen.IndexOf("label: 1001"));
            Assert.Contains("label: 700.00 SAR", screen);
            Assert.Contains("label: 11/2/2026", screen);
            Assert.Contains("label: PENDING", screen);
            Assert.Contains("label: COMPLETE", screen);
            // Index 0 holds order 1001, so after it is removed and the list is pulled to refresh,
            // 1001 is no longer shown.
            session.Store.Data.Customers.Single(c => c.Email == Session.Email).Orders.RemoveAt(0);
            session.Run("refresh " + session.N("list (pull to refresh)"));
            Assert.DoesNotContain("label: 1001", session.Screen);
            // Email Us puts the first listed order's id in the subject. With no orders left, the
            // subject is empty.
            session.Tap("button: Email Us");
            Assert.Contains("open: mailto:app@shop.example?subject=1003", session.Screen);
            session.Store.Data.Customers.Single(c => c.Email == Session.Email).Orders.Clear();
            session.Run("refresh " + session.N("list (pull to refresh)"));
            session.Tap("button: Email Us");
            Assert.Contains("open: mailto:app@shop.example?subject=\n", session.Screen);
        }

        [Fact]
        public void J15_order_details_show_items_and_payment_state()
        {
            using var session = SignedInOnOrders();
            session.Tap("label: 1001");
            Assert.Contains("page: OrderDetailPage", session.Screen);
            Assert.Contains("label: Hourly Cleaning", session.Screen);
            // Each attribute line of the item is shown separately under the product name.
            Assert.Contains("label: Nationality: Filipino\n", session.Screen);
            Assert.Contains("        Visit Duration: One month\n", session.Screen);
            Assert.Contains("label: Please Transfere 700.00 SAR to any of these accounts:", session.Screen);
            Assert.Contains("button: Confirm Payment", session.Screen);
            // Refreshing reloads the details in place rather than adding a second copy of the
            // payment button or the attribute lines.
            session.Run("refresh " + session.N("list (pull to refresh)"));
            Assert.Single(session.Screen.Split('\n'), l => l.Contains("Confirm Payment"));
            Assert.Single(session.Screen.Split('\n'), l => l.Contains("Visit Duration: One month"));
            session.Run("back");
            session.Tap("label: 1002");
            // A confirmed payment replaces the transfer instructions, and the visit status line
            // appears exactly once.
            Assert.Contains("label: Payment Confirmed", session.Screen);
            Assert.Contains("label: Visit Stataus: Compelete", session.Screen);
            Assert.Single(session.Screen.Split('\n'), l => l.Contains("Visit Stataus"));
            session.Run("back");
            session.Tap("label: 1003");
            // An order under review offers no Confirm Payment button.
            Assert.Contains("label: Your order is being reviewed", session.Screen);
            Assert.DoesNotContain("Confirm Payment", session.Screen);
        }

        [Fact]
        public void J16_confirm_payment_mails_the_picked_photo()
        {
            using var session = SignedInOnOrders();
            session.Tap("label: 1001");
            session.Tap("button: Confirm Payment");
            Assert.Contains("photo picker open", session.Screen);
            // Cancelling the photo picker sends no mail.
            session.Run("photo none");
            Assert.DoesNotContain("photo picker open", session.Screen);
            Assert.Empty(session.Mails);
            var photo = Path.Combine(session.DataDir, "transfer.png");
            // The test writes a small file into the data directory to pick as the photo.
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            session.Tap("button: Confirm Payment");
            session.Run("photo " + photo);
            // The mail goes to the app's configured recipient, with the order id as the subject
            // and the picked file attached under its own name.
            Assert.Contains("alert:  | mail Send | Ok", session.Screen);
            var mail = Assert.Single(session.Mails);
            Assert.Equal("app@store.example", mail.To.ToString());
            Assert.Equal("1001", mail.Subject);
            Assert.Equal("Confirm payment", mail.TextBody);
            Assert.Equal("transfer.png", Assert.Single(mail.Attachments.OfType<MimeKit.MimePart>()).FileName);
        }

        [Fact]
        public async Task J21_email_us_mails_the_form_or_shows_the_error()
        {
            using var session = new Session();
            session.Tap("Corporates");
            session.Tap("button: Email Us");
            Assert.Contains("page: ContactPage", session.Screen);
            session.Type("entry (Company)", "Acme");
            session.Type("entry (Email)", "buyer@acme.example");
            session.Type("entry (Phone)", "0501234567");
            session.Type("entry (Subject)", "Offer for 20 offices");
            session.Type("editor (Body)", "Please send an offer.");
            session.Tap("button: Send");
            Assert.Contains("alert:  | mail Send | Ok", session.Screen);
            var mail = Assert.Single(session.Mails);
            Assert.Equal("inbox@contact.example", mail.To.ToString());
            Assert.Equal("Offer for 20 offices", mail.Subject);
            // The body is the typed text followed by company, email and phone lines. Line endings
            // are normalised before comparing.
            Assert.Equal("Please send an offer.\nCompany : Acme\nEmail : buyer@acme.example\nPhone : 0501234567", mail.TextBody.Replace("\r\n", "\n").TrimEnd());
            // Stopping the session's mail server and waiting for it to finish makes the next send
            // fail. The alert then shows the exception instead of the success text.
            session.Mail.Stop();
            await session.Mail.Running;
            session.Tap("button: Send");
            Assert.Contains("alert:  | System.Net.Mail.SmtpException", session.Screen);
        }
    }
}
