// Service stand-in for the Firebase SDK: dependencies always available; Remote Config serves the key/values of
// the JSON file named by the REMOTE_CONFIG_FILE environment variable; Analytics prints events and user properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public static class FirebaseApp
    {
        /// <summary>
        /// Both dependency checks report Available at once, without looking at the device.
        /// </summary>
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }

        public static Task<DependencyStatus> FixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
        public DateTime FetchTime { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        readonly string value;

        internal ConfigValue(string value) { this.value = value; }

        public string StringValue { get { return value ?? ""; } }
        public double DoubleValue { get { return Convert.ToDouble(StringValue, CultureInfo.InvariantCulture); } }
        public long LongValue { get { return Convert.ToInt64(StringValue, CultureInfo.InvariantCulture); } }
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> fetched = null; // fetched, not yet activated
        static Dictionary<string, string> active = new Dictionary<string, string>();
        static ConfigInfo info = new ConfigInfo();

        public static ConfigInfo Info { get { return info; } }

        public static IEnumerable<string> Keys { get { return active.Keys.ToList(); } }

        // Reads the file now; the returned task is already finished. Any problem: Failure (Error), nothing fetched,
        // and the task ends faulted, as the SDK's does.
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            // cacheExpiration is ignored: every call rereads the file, with no server, caching or
            // throttling, unlike the SDK.
            Dictionary<string, string> values = ReadFile(Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE"));
            if (values == null)
            {
                info.LastFetchStatus = LastFetchStatus.Failure;
                info.LastFetchFailureReason = FetchFailureReason.Error;
                return Task.FromException(new Exception("Remote config fetch failed"));
            }
            else
            {
                fetched = values;
                info.LastFetchStatus = LastFetchStatus.Success;
                info.FetchTime = DateTime.Now;
            }
            return Task.CompletedTask;
        }

        static Dictionary<string, string> ReadFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
                    var values = new Dictionary<string, string>();
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    return values;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            active = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            active.TryGetValue(key, out string value);
            return new ConfigValue(value);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString() { return name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture); }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Prints the event locally; nothing is uploaded, unlike the SDK.
            Engine.Print("[firebase] event " + name + " {" + string.Join(", ", (object[])parameters ?? new object[0]) + "}");
        }

        public static void SetUserProperty(string name, string property)
        {
            Engine.Print("[firebase] user property " + name + "=" + property);
        }
    }
}

namespace Firebase.Auth
{
    public class FirebaseAuth { }
}

namespace Firebase.Database
{
    public class DatabaseReference { }
}

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs { }

    public class MessageReceivedEventArgs : EventArgs { }
}
