// Stand-in for the phone's services that the pages call through Xamarin.Essentials (the served
// package throws off a device): preferences kept in memory, the network state, the platform,
// the share sheet and the browser. The share sheet and the browser write to the phone's screen
// through Screen.Show, which the phone (stubs/Phone) points at its output.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Screen
    {
        public static Action<string> Show { get; set; } = Console.WriteLine;
    }

    public static class Preferences
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) =>
            values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => values[key] = value;

        public static void Clear() => values.Clear();
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public static class DeviceInfo
    {
        public static string Platform { get; } = "Android";
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Screen.Show($"SHARE {request.Title}: {request.Text} {request.Uri}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Screen.Show($"BROWSER {uri}");
            return Task.CompletedTask;
        }
    }
}
