using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Welvitia.Data;
using Welvitia.Helpers;
using Welvitia.Services;
using Xunit;

namespace Welvitia.Tests
{
    /// <summary>The store stand-in's rules, reached through the app's own Client and RequestProvider.</summary>
    public class StoreTests
    {
        static async Task<Session> SignedIn()
        {
            var session = new Session();
            Settings.Token = (await new Client().LoginAsync(Session.Email, Session.Password)).Token;
            return session;
        }

        static FormValue Value(int attribute, string value, string part = "") =>
            new FormValue { Key = $"product_attribute_2_{attribute - 20}_{attribute}{part}", Value = value };

        /// <summary>A complete booking of product 2: one month, two visits a week, Saturday and Monday.</summary>
        static List<FormValue> Booking() => new List<FormValue>
        {
            Value(21, "201"), Value(22, "204"), Value(23, "213"), Value(26, "241,243"),
            Value(27, "5", "_day"), Value(27, "12", "_month"), Value(27, "2026", "_year"), Value(28, "251"), Value(29, "262"),
        };

        [Fact]
        public async Task Calls_without_the_key_or_a_known_token_are_refused()
        {
            using var session = await SignedIn();
            var response = await new HttpClient().GetAsync(session.StoreUrl + "api/homepagecategories");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Settings.Token = "unknown";
            await Assert.ThrowsAsync<ServiceAuthenticationException>(() => new Client().GetOrders());
            await Assert.ThrowsAsync<ServiceAuthenticationException>(() => new Client().SetLanguage(1));
        }

        [Fact]
        public async Task Unknown_ids_and_languages_are_refused_with_their_status()
        {
            using var session = await SignedIn();
            var client = new Client();
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.GetCatalogItems(99))).HttpCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.GetProductById(99))).HttpCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.SetLanguage(3))).HttpCode);
            var guestOrder = session.Store.Data.Customers.Single(c => c.Email == Session.Email).Orders[0].Id;
            Settings.Token = (await client.GetGuestToken()).Token;
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.GetOrderDetails(guestOrder))).HttpCode);
        }

        [Fact]
        public async Task Register_refuses_a_taken_email_and_missing_fields()
        {
            using var session = new Session();
            var response = await new Client().RegisterAsync(new RegisterQuery { Email = Session.Email, Password = "p" });
            Assert.Equal(400, response.StatusCode);
            Assert.Equal(new[]
            {
                "The specified email already exists", "The password and confirmation password do not match.",
                "First name is required.", "Last name is required.",
            }, response.ErrorList);
            response = await new Client().RegisterAsync(new RegisterQuery { Email = "new@customer.example", FirstName = "A", LastName = "B" });
            Assert.Equal(new[] { "Password is required." }, response.ErrorList);
            Assert.DoesNotContain(session.Store.Data.Customers, c => c.Email == "new@customer.example");
        }

        [Fact]
        public async Task Place_order_prices_the_booking_and_empties_the_cart()
        {
            using var session = await SignedIn();
            Assert.Empty(await new Client().PlaceOrder(2, Booking()));
            var customer = session.Store.Data.Customers.Single(c => c.Email == Session.Email);
            var order = customer.Orders.Last();
            Assert.Equal("750.00 SAR", order.OrderTotal);
            Assert.Equal("Pending", order.OrderStatus);
            Assert.Equal("monthly", order.Items[0].Sku);
            Assert.Equal("Nationality: Filipino<br />Visit Duration: One month<br />Visits (one month): 2 visits a week<br />"
                + "Visit Days: Saturday, Monday<br />Start Date: 12/5/2026<br />Hours per visit: 4 hours<br />Area: South", order.Items[0].AttributeInfo);
            Assert.Empty(customer.Cart);
            Assert.Equal(new[] { "Your shopping cart is empty", "Please select a payment method" },
                await new RequestProvider().GetAsync<List<string>>(session.StoreUrl + "api/checkout/checkoutcomplete", "ErrorList"));
        }

        [Fact]
        public async Task Add_to_cart_refuses_wrong_values_and_missing_attributes_and_adds_nothing()
        {
            using var session = await SignedIn();
            var wrong = Booking();
            wrong[0].Value = "999";
            wrong[3].Value = "241,999";
            wrong[4].Value = "31";
            wrong[5].Value = "11";
            wrong.Add(new FormValue { Key = "product_attribute_1_1_11", Value = "101" });
            wrong.RemoveAt(8);
            var errors = await new Client().PlaceOrder(2, wrong);
            Assert.Equal(new[]
            {
                "Nationality: 999 is not one of its values", "Visit Days: 241,999 is not one of its values",
                "Unknown attribute product_attribute_1_1_11", "Start Date: not a real date", "Please select Area",
            }, errors);
            var missingDay = Booking().Where(f => !f.Key.EndsWith("_day")).ToList();
            Assert.Equal(new[] { "Start Date: not a real date" }, await new Client().PlaceOrder(2, missingDay));
            var customer = session.Store.Data.Customers.Single(c => c.Email == Session.Email);
            Assert.Empty(customer.Cart);
            Assert.Equal(3, customer.Orders.Count);
        }

        [Fact]
        public async Task Visit_counts_apply_only_to_their_duration()
        {
            using var session = await SignedIn();
            var threeMonths = Booking();
            threeMonths[1].Value = "205";
            Assert.Equal(new[] { "Please select Visits (three months)" }, await new Client().PlaceOrder(2, threeMonths));
            threeMonths[2] = Value(24, "223");
            Assert.Empty(await new Client().PlaceOrder(2, threeMonths));
            Assert.Equal("1,850.00 SAR", session.Store.Data.Customers.Single(c => c.Email == Session.Email).Orders.Last().OrderTotal);
        }
    }
}
