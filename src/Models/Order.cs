namespace Welvitia.Models
{
    using System;
    using Newtonsoft.Json;

    public class Order
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("CustomOrderNumber")]
        public string CustomOrderNumber { get; set; }

        /// <summary>
        /// Money text as the store formats it, shown and passed on as it is.
        /// </summary>
        [JsonProperty("OrderTotal")]
        public string OrderTotal { get; set; }

        [JsonProperty("OrderStatus")]
        public string OrderStatus { get; set; }

        [JsonProperty("CreatedOn")]
        public DateTime CreatedOn { get; set; }
    }
}
