namespace Welvitia.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// When CallForPrice is set the product is not booked in the app: the customer calls or mails.
    /// </summary>
    public class ProductPrice
    {
        [JsonProperty("PriceValue")]
        public double PriceValue { get; set; }

        [JsonProperty("CallForPrice")]
        public bool CallForPrice { get; set; }
    }
}
