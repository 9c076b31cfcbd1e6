namespace Welvitia.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// One choice a booking asks for; ProductId, ProductAttributeId and Id make its form key.
    /// </summary>
    public class ProductAttribute
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("ProductId")]
        public int ProductId { get; set; }

        [JsonProperty("ProductAttributeId")]
        public int ProductAttributeId { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("AttributeControlType")]
        public AttributeControlType AttributeControlType { get; set; }

        [JsonProperty("Values")]
        public ProductAttributeValue[] Values { get; set; }
    }
}
