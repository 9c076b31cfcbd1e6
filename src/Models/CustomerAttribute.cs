/*
 * JSON-mapped description of one customer attribute: its name, whether it is required, default
 * value, control type and the selectable values it offers.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class CustomerAttribute
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("IsRequired")]
        public bool IsRequired { get; set; }

        [JsonProperty("DefaultValue")]
        public string DefaultValue { get; set; }

        [JsonProperty("AttributeControlType")]
        public AttributeControlType AttributeControlType { get; set; }

        /// <summary>
        /// Options for list-type attributes.
        /// </summary>
        [JsonProperty("Values")]
        public CustomerAttributeValue[] Values { get; set; }

        [JsonProperty("Id")]
        public long Id { get; set; }
    }
}
