// Stand-in for the phone's Xamarin.Forms platform: the platform services that Xamarin.Forms
// calls, run on the phone's one UI thread (PhoneContext). Nothing is drawn on this phone.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>The phone's UI thread: work posted to it runs when the phone pumps it.</summary>
    class PhoneContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> work = new();
        int operations;

        /// <summary>True while an async void handler of the app is still running.</summary>
        public bool Busy => Volatile.Read(ref operations) > 0;

        public override void Post(SendOrPostCallback callback, object state) => work.Add((callback, state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Runs one piece of posted work, waiting up to timeout ms for it; false when none came.</summary>
        public bool RunOne(int timeout)
        {
            if (!work.TryTake(out var item, timeout))
                return false;
            item.callback(item.state);
            return true;
        }
    }

    class PhonePlatform : IPlatformServices
    {
        readonly PhoneContext context;

        public PhonePlatform(PhoneContext context)
        {
            this.context = context;
        }

        public bool IsInvokeRequired => SynchronizationContext.Current != context;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => context.Post(_ => action(), null);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        // Sizes are not drawn on this phone; every named size is the body size.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public string GetHash(string input) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => context.Post(__ => { if (callback()) StartTimer(interval, callback); }, null));
        public void QuitApplication() => Environment.Exit(0);
        public Ticker CreateTicker() => throw new NotSupportedException("No animations on this phone.");
        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStore();
        public void OpenUriAction(Uri uri) => Xamarin.Essentials.Screen.Show($"BROWSER {uri}");
    }

    /// <summary>The app's own storage (UriImageSource keeps its image cache there): a folder in the temp folder.</summary>
    class PhoneStore : IIsolatedStorageFile
    {
        readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "headless-phone-store")).FullName;

        string At(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(At(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(At(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(At(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(At(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(At(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(File.Open(At(path), mode, access, share));
    }

    class NoSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
