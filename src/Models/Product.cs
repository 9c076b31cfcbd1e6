/*
 * A product as read from the store's JSON with Newtonsoft.Json, each property mapped from the key
 * of the same name. It holds the product's id and texts, its pictures and price, and the
 * attributes a buyer can choose.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class Product
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("ShortDescription")]
        public string ShortDescription { get; set; }

        [JsonProperty("PictureModels")]
        public PictureModel[] PictureModels { get; set; }

        [JsonProperty("ProductPrice")]
        public ProductPrice ProductPrice { get; set; }

        [JsonProperty("ProductAttributes")]
        public ProductAttribute[] ProductAttributes { get; set; }
    }
}
