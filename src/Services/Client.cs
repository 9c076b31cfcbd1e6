/*
 * Wraps the store's web API for the app. Each method builds an absolute address with BuildUri from
 * Settings.StoreUrl, serializes any body to JSON and hands the call to one RequestProvider, which
 * checks the status and deserializes the reply. Login writes the customer's email and name into
 * Settings, and later calls read Settings.Token, so these shared settings tie the calls together.
 */
using Welvitia.Data;
using Welvitia.Helpers;
using Welvitia.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welvitia.Services
{
    public class Client
    {
        private RequestProvider requestProvider;

        public Client()
        {
            requestProvider = new RequestProvider();
        }

        /// <summary>
        /// The post carries no token. The returned customer's email and full name are stored in
        /// Settings; for example, FirstName "A" and LastName "B" give Name "A B".
        /// </summary>
        public async Task<Customer> LoginAsync(string email, string password)
        {
            var uri = BuildUri("api/login");
            var content = JsonConvert.SerializeObject(new
            {
                Email = email,
                Password = password,
            });
            var customer = await requestProvider.PostAsync<Customer>(uri, content);
            Settings.Email = customer.Email;
            Settings.Name = customer.FirstName + " " + customer.LastName;
            return customer;
        }

        /// <summary>
        /// Null properties of the query are left out of the JSON rather than sent as null.
        /// </summary>
        public async Task<RegisterationResponse> RegisterAsync(RegisterQuery registerQuery)
        {
            var uri = BuildUri("api/customer/register");
            var serializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            var content = JsonConvert.SerializeObject(registerQuery, serializerSettings);
            return await requestProvider.PostAsync<RegisterationResponse>(uri, content);

        }

        /// <summary>
        /// Posts an empty body with the stored token; the language id travels only in the path.
        /// </summary>
        public async Task<LanguageResponse> SetLanguage(int id)
        {
            var uri = BuildUri($"api/setlanguage/{id}");
            return await requestProvider.PostAsync<LanguageResponse>(uri, "",Settings.Token);
        }

        /// <summary>
        /// Logs in with the credentials kept in Settings, so it overwrites Settings.Email and
        /// Settings.Name like any login.
        /// </summary>
        internal async Task<Customer> GetGuestToken()
        {
            return await LoginAsync(Settings.MobUser, Settings.MobPass);
        }

        /// <summary>
        /// With category 0, top-level categories and products come from two home-page replies; with
        /// any other id, the replies are read from their SubCategories and Products properties.
        /// Products are flagged IsProduct and appended after the categories, so 3 categories and 2
        /// products give 5 items whose last 2 are products.
        /// </summary>
        internal async Task<List<CatalogItem>> GetCatalogItems(int categoryId = 0)
        {
            var catalogItems = new List<CatalogItem>();
            var productItems = new List<CatalogItem>();
            if (categoryId == 0)
            {
                string uri = BuildUri($"api/homepagecategories");
                catalogItems = await requestProvider.GetAsync<List<CatalogItem>>(uri, "Data");
               
                uri = BuildUri($"api/homepageproducts");
                productItems = await requestProvider.GetAsync<List<CatalogItem>>(uri, "Data");
            }
            else
            {
                string uri = BuildUri($"api/categoryfeaturedproductandsubcategory/{categoryId}");
                catalogItems = await requestProvider.GetAsync<List<CatalogItem>>(uri, "SubCategories");
                uri = BuildUri($"api/Category/{categoryId}");
                productItems = await requestProvider.GetAsync<List<CatalogItem>>(uri,"Products");
            }

            foreach (var item in productItems)
            {
                item.IsProduct = true;
            }
            catalogItems.AddRange(productItems);

            return catalogItems;
        }

        /// <summary>
        /// Runs the add-to-cart, payment-method and completion requests in that order. The first
        /// step whose ErrorList is non-empty ends the method and returns those errors; otherwise
        /// the completion's list is returned.
        /// </summary>
        internal async Task<List<string>> PlaceOrder(int id, List<FormValue> formValues)
        {
            var errors = new List<string>();
            var uri = BuildUri($"api/AddProductToCart/{id}/1");
            var serializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            var content = JsonConvert.SerializeObject( formValues, serializerSettings);
            errors = await requestProvider.PostAsync<List<string>>(uri, content, Settings.Token,"ErrorList");

            if (errors.Count > 0)
            {
                return errors;
            }

            uri = BuildUri($"api/checkout/checkoutsavepaymentmethod");
            content = JsonConvert.SerializeObject(new
            {
                paymentmethod = "Payments.PayInStore"
            });
            
            errors = await requestProvider.PostAsync<List<string>>(uri, content, Settings.Token,"ErrorList");

            if (errors.Count > 0)
            {
                return errors;
            }

            uri = BuildUri($"api/checkout/checkoutcomplete");
            // GetAsync sends Settings.Token itself, so this step carries the same token as the two
            // posts.
            return await requestProvider.GetAsync<List<string>>(uri, "ErrorList");
        }

        public async Task<Product> GetProductById(int id)
        {
            // Waits for the language change first, passing 2 when Settings.RTL is true and 1
            // otherwise.
            await SetLanguage(Settings.RTL ? 2 : 1);
            var uri = BuildUri($"api/productdetails/{id}");

            return await requestProvider.GetAsync<Product>(uri, "Data");
        }

        public async Task<List<CustomerAttribute>> GetCustomerAttributes()
        {
            var uri = BuildUri($"api/customer/attributes");

            return await requestProvider.GetAsync<List<CustomerAttribute>>(uri, "Data");
        }

        public async Task<List<Order>> GetOrders()
        {
            var uri = BuildUri("api/order/customerorders");
            return await requestProvider.GetAsync<List<Order>>(uri, "Orders");
        }
       
        public async Task<OrderDetail> GetOrderDetails(int orderId)
        {
            var uri = BuildUri($"api/order/details/{orderId}");
            return await requestProvider.GetAsync<OrderDetail>(uri);
        }

        /// <summary>
        /// Setting Path replaces any path already on Settings.StoreUrl, so a base ending in a
        /// sub-folder loses that folder.
        /// </summary>
        private static string BuildUri(string path)
        {
            var uriBuilder = new System.UriBuilder(Settings.StoreUrl)
            {
                Path = path
            };
            return uriBuilder.Uri.ToString();
        }
    }
}
