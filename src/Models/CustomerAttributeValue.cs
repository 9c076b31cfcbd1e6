/*
 * JSON-mapped option of a customer attribute, holding its display name, id and pre-selection flag.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class CustomerAttributeValue
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("IsPreSelected")]
        public bool IsPreSelected { get; set; }

        [JsonProperty("Id")]
        public int Id { get; set; }
    }
}
