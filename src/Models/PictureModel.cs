/*
 * A product picture as JSON gives it: only its image address.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class PictureModel
    {
        [JsonProperty("ImageUrl")]
        public string ImageUrl { get; set; }
    }
}
