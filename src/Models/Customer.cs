/*
 * Customer record exchanged as JSON, with each property bound to a same-named key; its Token,
 * Email and names are what the sign-up flow stores in Settings after logging in.
 */
namespace Welvitia.Models
{
    using Newtonsoft.Json;

    public class Customer
    {
        [JsonProperty("FirstName")]
        public string FirstName { get; set; }

        [JsonProperty("LastName")]
        public string LastName { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Username")]
        public string Username { get; set; }

        [JsonProperty("StreetAddress")]
        public string StreetAddress { get; set; }

        /// <summary>
        /// Typed as object so any JSON value, including null, a string or a number, deserializes
        /// without a type error.
        /// </summary>
        [JsonProperty("StreetAddress2")]
        public object StreetAddress2 { get; set; }

        [JsonProperty("City")]
        public string City { get; set; }

        [JsonProperty("Phone")]
        public string Phone { get; set; }

        [JsonProperty("CountryId")]
        public long CountryId { get; set; }

        [JsonProperty("StateProvinceId")]
        public long StateProvinceId { get; set; }

        [JsonProperty("CustomerId")]
        public long CustomerId { get; set; }

        /// <summary>
        /// Read after login and saved to Settings.Token.
        /// </summary>
        [JsonProperty("Token")]
        public string Token { get; set; }
    }
}
