namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class OrderDetail
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("OrderStatus")]
        public string OrderStatus { get; set; }

        [JsonProperty("PickUpInStore")]
        public bool PickUpInStore { get; set; }

        [JsonProperty("Items")]
        public OrderItem[] Items { get; set; }

        /// <summary>
        /// One entry per visit made; only the count is read.
        /// </summary>
        [JsonProperty("Shipments")]
        public object[] Shipments { get; set; }
    }
}
