// Part of the host that plays the phone: the platform services Xamarin.Forms asks a phone for,
// without any renderer. Opened URIs are printed, posted work runs on the host's UI thread.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Welvitia.Host
{
    sealed class PlatformServices : IPlatformServices, ISystemResourcesProvider
    {
        readonly UiThread ui;
        readonly Action<string> print;
        readonly string storeFolder;

        public PlatformServices(UiThread ui, Action<string> print, string storeFolder)
        {
            this.ui = ui;
            this.print = print;
            this.storeFolder = storeFolder;
        }

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != ui.ThreadId;

        /// <summary>
        /// The theme is always Light, where a phone reports the theme set on it.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => ui.Invoke(action);

        public Ticker CreateTicker() => new StillTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore(storeFolder);

        public void OpenUriAction(Uri uri) => print("open: " + uri.OriginalString);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Invoke(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        /// <summary>
        /// Quitting does nothing here, where a phone closes the app.
        /// </summary>
        public void QuitApplication()
        {
        }

        /// <summary>
        /// Every view measures 100 by 40 whatever its content and constraints, where a renderer
        /// measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>
        /// The app's own file store (Xamarin.Forms keeps its image cache there), a folder in the
        /// host's data folder.
        /// </summary>
        sealed class AppStore : IIsolatedStorageFile
        {
            readonly string folder;

            public AppStore(string folder)
            {
                this.folder = folder;
                Directory.CreateDirectory(folder);
            }

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
                Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));

            string Full(string path) => Path.Combine(folder, path);
        }

        /// <summary>
        /// Nothing is drawn as pictures, so animations never tick.
        /// </summary>
        sealed class StillTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }
}
