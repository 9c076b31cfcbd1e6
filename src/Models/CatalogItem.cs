/*
 * Data shape for one catalog entry: picture, id and name mapped from JSON, plus an IsProduct flag
 * that carries no JSON attribute.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;
    using Xamarin.Forms;

    public class CatalogItem
    {
        [JsonProperty("DefaultPictureModel")]
        public PictureModel DefaultPictureModel { get; set; }

        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        public bool IsProduct { get; set; }
    }
}
