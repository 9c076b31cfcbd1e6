// The store stand-in's state: loaded from the data file (or the state file) at start and kept in memory.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welvitia.Store
{
    public class StoreData
    {
        public List<Customer> Customers { get; set; } = new List<Customer>();
        public List<Category> Categories { get; set; } = new List<Category>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<CustomerAttribute> CustomerAttributes { get; set; } = new List<CustomerAttribute>();
    }

    public class Customer
    {
        public int CustomerId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string City { get; set; }
        public string StreetAddress { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// A new customer takes language 1 unless the data gives another.
        /// </summary>
        public int LanguageId { get; set; } = 1;
        /// <summary>The sign-up form's answers: customer_attribute_1..4.</summary>
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
        public List<Order> Orders { get; set; } = new List<Order>();
        /// <summary>
        /// Carts are never written to JSON, so a saved state keeps customers' orders but not what
        /// is in their carts.
        /// </summary>
        [JsonIgnore]
        public List<CartItem> Cart { get; } = new List<CartItem>();
        public string PaymentMethod { get; set; }
    }

    public class Picture
    {
        public string ImageUrl { get; set; }
    }

    public class Category
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public bool ShowOnHomePage { get; set; }
        public Picture DefaultPictureModel { get; set; }
    }

    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public string Sku { get; set; }
        public double Price { get; set; }
        public bool CallForPrice { get; set; }
        public bool ShowOnHomePage { get; set; }
        public List<int> CategoryIds { get; set; } = new List<int>();
        public Picture DefaultPictureModel { get; set; }
        /// <summary>Name and ShortDescription by language id, e.g. "2" for Arabic.</summary>
        public Dictionary<string, Translation> Translations { get; set; } = new Dictionary<string, Translation>();
        public List<ProductAttribute> ProductAttributes { get; set; } = new List<ProductAttribute>();
    }

    public class Translation
    {
        public string Name { get; set; }
        public string ShortDescription { get; set; }
    }

    public class ProductAttribute
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public int ProductAttributeId { get; set; }
        public string Name { get; set; }
        public int AttributeControlType { get; set; }
        /// <summary>When set, the attribute applies only once this value of another one is chosen.</summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int ShownWhenValueId { get; set; }
        public List<AttributeValue> Values { get; set; } = new List<AttributeValue>();
    }

    public class AttributeValue
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public double PriceAdjustmentValue { get; set; }
    }

    public class CustomerAttribute
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public int AttributeControlType { get; set; }
        public List<AttributeValue> Values { get; set; } = new List<AttributeValue>();
    }

    public class CartItem
    {
        public Product Product { get; set; }
        public int Quantity { get; set; }
        public double Price { get; set; }
        public List<string> AttributeLines { get; } = new List<string>();
    }

    public class Order
    {
        public int Id { get; set; }
        public string CustomOrderNumber { get; set; }
        public string OrderTotal { get; set; }
        public string OrderStatus { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool PickUpInStore { get; set; }
        public List<OrderItem> Items { get; set; } = new List<OrderItem>();
        public List<Shipment> Shipments { get; set; } = new List<Shipment>();
    }

    public class OrderItem
    {
        public string ProductName { get; set; }
        public string Sku { get; set; }
        public string AttributeInfo { get; set; }
    }

    public class Shipment
    {
        public int Id { get; set; }
    }
}
