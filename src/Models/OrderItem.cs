/*
 * One line of an order as the store's JSON gives it, each property read by Newtonsoft.Json from
 * the key of the same name; AttributeInfo keeps the markup line breaks it arrives with.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class OrderItem
    {
        [JsonProperty("ProductName")]
        public string ProductName { get; set; }

        /// <summary>
        /// "Name: value" lines joined by "&lt;br /&gt;".
        /// </summary>
        [JsonProperty("AttributeInfo")]
        public string AttributeInfo { get; set; }

        [JsonProperty("Sku")]
        public string Sku { get; set; }

        [JsonProperty("VisitState")]
        public string VisitState { get; set; }
    }
}
