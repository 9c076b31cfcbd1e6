/*
 * Sends GET and POST requests to the store API and turns JSON replies into typed results. Each
 * call makes its own HttpClient with the NST, optional Token and DeviceId headers. HandleResponse
 * turns failed statuses into exceptions, then either the whole body or one named top-level
 * property is deserialized.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Welvitia.Services
{
    public class RequestProvider
    {
        /// <summary>
        /// Used only when no property key is given; the key path calls ToObject without these
        /// settings, so they don't apply there.
        /// </summary>
        private readonly JsonSerializerSettings _serializerSettings;
        const string deviceId = "001faebc1f794fac";

        public RequestProvider()
        {
            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling=MissingMemberHandling.Ignore,
            };
            _serializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Always authenticates with Settings.Token rather than a passed token. A non-empty
        /// jPropKey requires the body to be a JSON object and picks that property.
        /// </summary>
        public async Task<TResult> GetAsync<TResult>(string uri, string jPropKey = "")
        {
            using var httpClient = CreateHttpClient(Helpers.Settings.Token);
            TResult result = default(TResult);
            var response = await httpClient.GetAsync(uri);
            await HandleResponse(response);

            var serialized = await response.Content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(jPropKey))
            {
                // Parsing runs on a thread-pool thread, keeping the caller's thread free.
                result = await Task.Run(() => JObject.Parse(serialized)[jPropKey].ToObject<TResult>());
            }
            else
            {
                result = await Task.Run(() => JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings));

            }
            return result;
        }

        /// <summary>
        /// Sends data as an application/json body; with the default empty token no Token header is
        /// added.
        /// </summary>
        public async Task<TResult> PostAsync<TResult>(string uri, string data, string token="", string jPropKey = "")
        {
            using var httpClient = CreateHttpClient(token);
            var content = new StringContent(data);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await httpClient.PostAsync(uri, content);

            await HandleResponse(response);
            TResult result = default(TResult);
            var serialized = await response.Content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(jPropKey))
            {
                 result = await Task.Run(() => JObject.Parse(serialized)[jPropKey].ToObject<TResult>());
            }
            else
            {
                 result = await Task.Run(() => JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings));

            }

            return result;
        }

        /// <summary>
        /// TryAddWithoutValidation adds the headers without format checks; the caller disposes the
        /// client, as the using declarations do.
        /// </summary>
        private HttpClient CreateHttpClient(string token="")
        {
            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("NST", Helpers.Settings.NST);
            if (!string.IsNullOrEmpty(token))
            {
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Token", token);
            }
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("DeviceId", deviceId);
            
            return httpClient;
        }

        /// <summary>
        /// 401 and 403 become ServiceAuthenticationException and any other non-success becomes
        /// HttpRequestExceptionEx, both carrying the reply body. On success the body is left
        /// unread, so callers can still read it.
        /// </summary>
        private async Task HandleResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
                    throw new ServiceAuthenticationException(content);

                throw new HttpRequestExceptionEx(response.StatusCode, content);
            }
        }
    }
}
