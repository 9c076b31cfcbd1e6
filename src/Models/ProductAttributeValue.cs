/*
 * One choice of a product attribute, read from JSON, with its price adjustment.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class ProductAttributeValue
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("PriceAdjustmentValue")]
        public double PriceAdjustmentValue { get; set; }
    }
}
