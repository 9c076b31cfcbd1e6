// Stand-in for Xamarin.Essentials. The served package (1.8.1) throws
// NotImplementedInReferenceAssemblyException for Connectivity, Geolocation and Preferences, which
// only a phone supplies; here the host plays the phone and sets what these answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only None and Internet exist here, unlike Xamarin.Essentials, whose NetworkAccess also has
    /// Unknown, Local and ConstrainedInternet.
    /// </summary>
    public enum NetworkAccess
    {
        None,
        Internet,
    }

    public static class Connectivity
    {
        /// <summary>
        /// Set by the host: None when it runs offline.
        /// </summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    /// <summary>
    /// Values kept in a JSON file (StorageFile, set by the host), so they survive a restart.
    /// </summary>
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string storageFile;

        public static string StorageFile
        {
            get => storageFile;
            set
            {
                lock (gate)
                {
                    storageFile = value;
                    values = storageFile != null && File.Exists(storageFile)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(storageFile))
                        : new Dictionary<string, object>();
                }
            }
        }

        public static string Get(string key, string defaultValue) => (string)Read(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => Read(key) is bool value ? value : defaultValue;

        public static int Get(string key, int defaultValue) => Read(key) is long value ? (int)value : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, (long)value);

        static object Read(string key)
        {
            lock (gate)
            {
                return values != null && values.TryGetValue(key, out var value) ? value : null;
            }
        }

        static void Write(string key, object value)
        {
            lock (gate)
            {
                values = values ?? new Dictionary<string, object>();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                // Without a StorageFile the values stay only in memory and are lost at exit,
                // unlike Xamarin.Essentials, which keeps them in the platform's storage.
                if (storageFile != null)
                {
                    File.WriteAllText(storageFile, JsonConvert.SerializeObject(values));
                }
            }
        }
    }

    public enum GeolocationAccuracy
    {
        Best,
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationAccuracy DesiredAccuracy { get; }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// Set by the host; null when the device has no GPS.
        /// </summary>
        public static Location DeviceLocation { get; set; }

        /// <summary>
        /// The request is ignored here, while Xamarin.Essentials uses its DesiredAccuracy.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            if (DeviceLocation == null)
            {
                throw new FeatureNotSupportedException("This device has no GPS.");
            }
            return Task.FromResult(DeviceLocation);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
