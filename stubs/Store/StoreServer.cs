// The store web service stand-in: answers the calls src/Services/Client.cs makes, in the shapes
// the app reads, and does the work behind them on in-memory state loaded from a data file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Welvitia.Store
{
    public record Credentials(string Email, string Password);

    public record FormValue(string Key, string Value);

    public record RegisterQuery(string Email, string FirstName, string LastName, string City, string StreetAddress,
        string Phone, string Password, string ConfirmPassword, FormValue[] FormValue);

    public record PaymentChoice(string PaymentMethod);

    public class StoreServer
    {
        const string PayInStore = "Payments.PayInStore";
        const int DropdownList = 1, RadioList = 2, Checkboxes = 3, TextBox = 4, Datepicker = 20;
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        readonly object gate = new object();
        readonly string stateFile;

        /// <summary>
        /// What the store holds (its data with the customers and their orders, and the tokens it
        /// gave) is kept in stateFile, when one is named, and loaded from it in place of dataFile
        /// when it is there, so that customers, orders and a phone's stored token outlive a restart.
        /// </summary>
        public StoreServer(string dataFile, string stateFile = null)
        {
            this.stateFile = stateFile;
            var state = File.Exists(stateFile) ? JsonSerializer.Deserialize<State>(File.ReadAllText(stateFile), Json) : null;
            Data = state?.Data ?? JsonSerializer.Deserialize<StoreData>(File.ReadAllText(dataFile), Json);
            foreach (var (token, email) in state?.Tokens ?? new Dictionary<string, string>())
            {
                Tokens[token] = Data.Customers.First(c => c.Email == email);
            }
        }

        record State(StoreData Data, Dictionary<string, string> Tokens);

        public StoreData Data { get; }

        /// <summary>Each token given at login, with its customer.</summary>
        public ConcurrentDictionary<string, Customer> Tokens { get; } = new ConcurrentDictionary<string, Customer>();

        public static WebApplication Create(string dataFile, string stateFile, string url) => new StoreServer(dataFile, stateFile).Build(url);

        public WebApplication Build(string url)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.PropertyNamingPolicy = null;
                o.SerializerOptions.PropertyNameCaseInsensitive = true;
            });
            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                if (string.IsNullOrEmpty(context.Request.Headers["NST"]))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });
            Map(app);
            return app;
        }

        void Map(WebApplication app)
        {
            app.MapPost("api/login", (Credentials login) => Locked(() => Login(login)));
            app.MapPost("api/customer/register", (RegisterQuery query) => Locked(() => Register(query)));
            app.MapPost("api/setlanguage/{id:int}", (int id, HttpRequest request) => WithCustomer(request, customer =>
            {
                if (id != 1 && id != 2)
                {
                    return Results.BadRequest();
                }
                customer.LanguageId = id;
                Save();
                return Results.Ok(new { });
            }));
            app.MapGet("api/homepagecategories", () => Results.Ok(new { Data = Data.Categories.Where(c => c.ShowOnHomePage).Select(Item) }));
            app.MapGet("api/homepageproducts", () => Results.Ok(new { Data = Data.Products.Where(p => p.ShowOnHomePage).Select(Item) }));
            app.MapGet("api/categoryfeaturedproductandsubcategory/{id:int}", (int id) => Data.Categories.Any(c => c.Id == id)
                ? Results.Ok(new { SubCategories = Data.Categories.Where(c => c.ParentId == id).Select(Item) })
                : Results.NotFound());
            app.MapGet("api/Category/{id:int}", (int id) => Data.Categories.Any(c => c.Id == id)
                ? Results.Ok(new { Products = Data.Products.Where(p => p.CategoryIds.Contains(id)).Select(Item) })
                : Results.NotFound());
            app.MapGet("api/productdetails/{id:int}", (int id, HttpRequest request) =>
            {
                var product = Data.Products.FirstOrDefault(p => p.Id == id);
                var language = CustomerOf(request)?.LanguageId ?? 1;
                return product == null ? Results.NotFound() : Results.Ok(new { Data = Details(product, language) });
            });
            app.MapGet("api/customer/attributes", () => Results.Ok(new { Data = Data.CustomerAttributes }));
            app.MapPost("api/AddProductToCart/{productId:int}/{quantity:int}", (int productId, int quantity, FormValue[] form, HttpRequest request) =>
                WithCustomer(request, customer => Results.Ok(new { ErrorList = AddToCart(customer, productId, quantity, form) })));
            app.MapPost("api/checkout/checkoutsavepaymentmethod", (PaymentChoice choice, HttpRequest request) => WithCustomer(request, customer =>
            {
                var errors = new List<string>();
                if (customer.Cart.Count == 0)
                {
                    errors.Add("Your shopping cart is empty");
                }
                if (choice?.PaymentMethod != PayInStore)
                {
                    errors.Add("Payment method is not available");
                }
                if (errors.Count == 0)
                {
                    customer.PaymentMethod = choice.PaymentMethod;
                }
                return Results.Ok(new { ErrorList = errors });
            }));
            app.MapGet("api/checkout/checkoutcomplete", (HttpRequest request) =>
                WithCustomer(request, customer => Results.Ok(new { ErrorList = Checkout(customer) })));
            app.MapGet("api/order/customerorders", (HttpRequest request) =>
                WithCustomer(request, customer => Results.Ok(new { Orders = customer.Orders.OrderByDescending(o => o.Id) })));
            app.MapGet("api/order/details/{orderId:int}", (int orderId, HttpRequest request) => WithCustomer(request, customer =>
            {
                var order = customer.Orders.FirstOrDefault(o => o.Id == orderId);
                return order == null ? Results.NotFound() : Results.Ok(order);
            }));
        }

        IResult Locked(Func<IResult> work)
        {
            lock (gate)
            {
                return work();
            }
        }

        /// <summary>Writes what the store holds to the state file, after a change to it.</summary>
        void Save()
        {
            if (stateFile != null)
            {
                File.WriteAllText(stateFile, JsonSerializer.Serialize(new State(Data, Tokens.ToDictionary(t => t.Key, t => t.Value.Email))));
            }
        }

        Customer CustomerOf(HttpRequest request) =>
            Tokens.TryGetValue(request.Headers["Token"].ToString(), out var customer) ? customer : null;

        IResult WithCustomer(HttpRequest request, Func<Customer, IResult> work)
        {
            var customer = CustomerOf(request);
            return customer == null ? Results.Unauthorized() : Locked(() => work(customer));
        }

        IResult Login(Credentials login)
        {
            var customer = Data.Customers.FirstOrDefault(c => string.Equals(c.Email, login?.Email, StringComparison.OrdinalIgnoreCase));
            if (customer == null || customer.Password != login.Password)
            {
                return Results.Ok(new { Email = (string)null, FirstName = (string)null, LastName = (string)null, Token = (string)null });
            }
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = customer;
            Save();
            return Results.Ok(new
            {
                customer.CustomerId, customer.Email, customer.FirstName, customer.LastName, customer.City,
                customer.StreetAddress, customer.Phone, Token = token,
            });
        }

        IResult Register(RegisterQuery query)
        {
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(query.Email))
            {
                errors.Add("Email is required.");
            }
            else if (Data.Customers.Any(c => string.Equals(c.Email, query.Email, StringComparison.OrdinalIgnoreCase)))
            {
                errors.Add("The specified email already exists");
            }
            if (string.IsNullOrEmpty(query.Password))
            {
                errors.Add("Password is required.");
            }
            else if (query.Password != query.ConfirmPassword)
            {
                errors.Add("The password and confirmation password do not match.");
            }
            if (string.IsNullOrWhiteSpace(query.FirstName))
            {
                errors.Add("First name is required.");
            }
            if (string.IsNullOrWhiteSpace(query.LastName))
            {
                errors.Add("Last name is required.");
            }
            if (errors.Count > 0)
            {
                return Results.Ok(new { StatusCode = 400, ErrorList = errors });
            }
            Data.Customers.Add(new Customer
            {
                CustomerId = Data.Customers.Max(c => c.CustomerId) + 1,
                Email = query.Email,
                Password = query.Password,
                FirstName = query.FirstName,
                LastName = query.LastName,
                City = query.City,
                StreetAddress = query.StreetAddress,
                Phone = query.Phone,
                Attributes = (query.FormValue ?? new FormValue[0]).Where(f => f.Value != null).ToDictionary(f => f.Key, f => f.Value),
            });
            Save();
            return Results.Ok(new { StatusCode = 200, ErrorList = errors });
        }

        static object Item(Category category) => new { category.Id, category.Name, category.DefaultPictureModel };

        static object Item(Product product) => new { product.Id, product.Name, product.DefaultPictureModel };

        static object Details(Product product, int language)
        {
            var translation = product.Translations.GetValueOrDefault(language.ToString(CultureInfo.InvariantCulture));
            return new
            {
                product.Id,
                Name = translation?.Name ?? product.Name,
                ShortDescription = translation?.ShortDescription ?? product.ShortDescription,
                PictureModels = new[] { product.DefaultPictureModel },
                ProductPrice = new { PriceValue = product.Price, product.CallForPrice },
                product.ProductAttributes,
            };
        }

        /// <summary>
        /// Checks every form value against the product's attributes and adds the item only when
        /// none is wrong and every attribute that applies has a value; answers the faults.
        /// </summary>
        List<string> AddToCart(Customer customer, int productId, int quantity, FormValue[] form)
        {
            var errors = new List<string>();
            var product = Data.Products.FirstOrDefault(p => p.Id == productId);
            if (product == null || product.CallForPrice)
            {
                errors.Add("This product can not be ordered");
                return errors;
            }
            var chosen = new Dictionary<ProductAttribute, string>();
            var dates = new Dictionary<ProductAttribute, Dictionary<string, int>>();
            foreach (var field in form ?? new FormValue[0])
            {
                var attribute = product.ProductAttributes.FirstOrDefault(a => field.Key != null
                    && field.Key.StartsWith($"product_attribute_{product.Id}_{a.ProductAttributeId}_{a.Id}", StringComparison.Ordinal));
                var part = attribute == null ? null : field.Key.Substring($"product_attribute_{product.Id}_{attribute.ProductAttributeId}_{attribute.Id}".Length);
                if (attribute == null || (attribute.AttributeControlType == Datepicker ? part is not ("_day" or "_month" or "_year") : part != ""))
                {
                    errors.Add($"Unknown attribute {field.Key}");
                }
                else if (attribute.AttributeControlType == Datepicker)
                {
                    if (int.TryParse(field.Value, NumberStyles.None, CultureInfo.InvariantCulture, out var number))
                    {
                        dates.TryAdd(attribute, new Dictionary<string, int>());
                        dates[attribute][part] = number;
                    }
                    else
                    {
                        errors.Add($"{attribute.Name}: {field.Value} is not a date part");
                    }
                }
                else
                {
                    var text = Describe(attribute, field.Value);
                    if (text == null)
                    {
                        errors.Add($"{attribute.Name}: {field.Value} is not one of its values");
                    }
                    else
                    {
                        chosen[attribute] = text;
                    }
                }
            }
            foreach (var (attribute, parts) in dates)
            {
                if (parts.Count == 3 && DateTime.TryParseExact($"{parts["_year"]:0000}-{parts["_month"]:00}-{parts["_day"]:00}",
                    "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                {
                    chosen[attribute] = date.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    errors.Add($"{attribute.Name}: not a real date");
                }
            }
            var valueIds = form?.SelectMany(f => (f.Value ?? "").Split(',')).ToHashSet() ?? new HashSet<string>();
            foreach (var attribute in product.ProductAttributes)
            {
                var applies = attribute.ShownWhenValueId == 0 || valueIds.Contains(attribute.ShownWhenValueId.ToString(CultureInfo.InvariantCulture));
                if (applies && !chosen.ContainsKey(attribute) && !errors.Any(e => e.StartsWith(attribute.Name + ":", StringComparison.Ordinal)))
                {
                    errors.Add($"Please select {attribute.Name}");
                }
            }
            if (quantity < 1)
            {
                errors.Add("The quantity should be positive");
            }
            if (errors.Count > 0)
            {
                return errors;
            }
            var adjustments = chosen.Keys.SelectMany(a => a.Values.Where(v => IsChosen(a, v, form))).Sum(v => v.PriceAdjustmentValue);
            var item = new CartItem { Product = product, Quantity = quantity, Price = (product.Price + adjustments) * quantity };
            item.AttributeLines.AddRange(product.ProductAttributes.Where(chosen.ContainsKey).Select(a => $"{a.Name}: {chosen[a]}"));
            customer.Cart.Add(item);
            return errors;
        }

        static bool IsChosen(ProductAttribute attribute, AttributeValue value, FormValue[] form) =>
            attribute.AttributeControlType is DropdownList or RadioList or Checkboxes
            && form.Any(f => f.Key == $"product_attribute_{attribute.ProductId}_{attribute.ProductAttributeId}_{attribute.Id}"
                && f.Value.Split(',').Contains(value.Id.ToString(CultureInfo.InvariantCulture)));

        /// <summary>
        /// The text of a chosen value, or null when it is not one of the attribute's values.
        /// </summary>
        static string Describe(ProductAttribute attribute, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            switch (attribute.AttributeControlType)
            {
                case TextBox:
                    return value;
                case Checkboxes:
                    var names = value.Split(',').Select(id => attribute.Values.FirstOrDefault(v => v.Id.ToString(CultureInfo.InvariantCulture) == id)?.Name).ToList();
                    return names.Contains(null) ? null : string.Join(", ", names);
                default:
                    return attribute.Values.FirstOrDefault(v => v.Id.ToString(CultureInfo.InvariantCulture) == value)?.Name;
            }
        }

        List<string> Checkout(Customer customer)
        {
            var errors = new List<string>();
            if (customer.Cart.Count == 0)
            {
                errors.Add("Your shopping cart is empty");
            }
            if (customer.PaymentMethod == null)
            {
                errors.Add("Please select a payment method");
            }
            if (errors.Count > 0)
            {
                return errors;
            }
            var id = Data.Customers.SelectMany(c => c.Orders).Select(o => o.Id).DefaultIfEmpty(0).Max() + 1;
            customer.Orders.Add(new Order
            {
                Id = id,
                CustomOrderNumber = id.ToString(CultureInfo.InvariantCulture),
                OrderTotal = customer.Cart.Sum(i => i.Price).ToString("N2", CultureInfo.InvariantCulture) + " SAR",
                OrderStatus = "Pending",
                CreatedOn = DateTime.UtcNow,
                PickUpInStore = customer.PaymentMethod == PayInStore,
                Items = customer.Cart.Select(i => new OrderItem
                {
                    ProductName = i.Product.Name,
                    Sku = i.Product.Sku,
                    AttributeInfo = string.Join("<br />", i.AttributeLines),
                }).ToList(),
            });
            customer.Cart.Clear();
            customer.PaymentMethod = null;
            Save();
            return errors;
        }
    }
}
