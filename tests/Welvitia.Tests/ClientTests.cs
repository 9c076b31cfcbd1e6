/*
 * Calls Client directly inside a Session and checks how failures surface. An unknown token raises
 * ServiceAuthenticationException, and other refusals raise HttpRequestExceptionEx carrying the
 * status. PlaceOrder returns the store's errors as text instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Welvitia.Data;
using Welvitia.Helpers;
using Welvitia.Services;
using Xunit;

namespace Welvitia.Tests
{
    /// <summary>The error paths of the app's Client and RequestProvider, against the store stand-in.</summary>
    public class ClientTests
    {
        [Fact]
        public async Task An_unknown_token_raises_the_authentication_exception()
        {
            using var session = new Session();
            Settings.Token = "unknown";
            await Assert.ThrowsAsync<ServiceAuthenticationException>(() => new Client().GetOrders());
            await Assert.ThrowsAsync<ServiceAuthenticationException>(() => new Client().SetLanguage(1));
        }

        [Fact]
        public async Task Other_failures_carry_their_status()
        {
            using var session = new Session();
            var client = new Client();
            // Category 99 is unknown, order 1001 is not visible to the guest token the session
            // starts with, and language 3 is rejected as a bad request.
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.GetCatalogItems(99))).HttpCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.GetOrderDetails(1001))).HttpCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.SetLanguage(3))).HttpCode);
        }

        [Fact]
        public async Task Place_order_stops_at_the_cart_errors()
        {
            using var session = new Session();
            var client = new Client();
            // PlaceOrder needs the customer's token, so the login result is stored in Settings
            // first.
            Settings.Token = (await client.LoginAsync(Session.Email, Session.Password)).Token;
            var form = new List<FormValue> { new FormValue { Key = "product_attribute_2_1_21", Value = "999" } };
            // The errors come back as strings, and the order count stays at three, so nothing was
            // placed.
            var errors = await client.PlaceOrder(2, form);
            Assert.Equal("Nationality: 999 is not one of its values", errors[0]);
            Assert.Equal(3, session.Store.Data.Customers.Single(c => c.Email == Session.Email).Orders.Count);
        }
    }
}
