// Phone stand-in: what Xamarin.Forms asks of the platform, for a phone with no screen. Work for
// the UI thread goes to the phone's main thread, timers and the animation ticker tick on it, and a
// link the app opens is printed.
namespace PhoneHost
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    internal class PlatformServices : IPlatformServices
    {
        private readonly Phone phone;
        private readonly MainThread main;

        public PlatformServices(Phone phone, MainThread main)
        {
            this.phone = phone;
            this.main = main;
        }

        public bool IsInvokeRequired => !this.main.IsOnMainThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Dark;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            this.main.BeginInvoke(action);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker(this.main);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return this.GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: case NamedSize.Title: return 22;
                case NamedSize.Header: return 28;
                case NamedSize.Subtitle: return 18;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return new HttpClient().GetStreamAsync(uri);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStorage(Path.Combine(Path.GetTempPath(), "solvavan-phone-store"));
        }

        public void OpenUriAction(Uri uri)
        {
            this.phone.Note("opens " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(
                _ => this.main.BeginInvoke(
                    () =>
                    {
                        if (callback())
                        {
                            timer.Change(interval, Timeout.InfiniteTimeSpan);
                        }
                        else
                        {
                            timer.Dispose();
                        }
                    },
                    true),
                null,
                interval,
                Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            this.phone.Note("the app closes");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(100, 20));
        }
    }

    /// <summary>
    /// Drives Forms animations at 60 frames a second on the main thread.
    /// </summary>
    internal class PhoneTicker : Ticker
    {
        private readonly MainThread main;
        private Timer timer;

        public PhoneTicker(MainThread main)
        {
            this.main = main;
        }

        protected override void EnableTimer()
        {
            this.timer = new Timer(_ => this.main.BeginInvoke(() => this.SendSignals(-1), true), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            this.timer?.Dispose();
            this.timer = null;
        }
    }

    /// <summary>
    /// The app's own storage (where Forms caches downloaded images): a folder under the temp folder.
    /// </summary>
    internal class IsolatedStorage : IIsolatedStorageFile
    {
        private readonly string root;

        public IsolatedStorage(string root)
        {
            this.root = root;
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(this.root, path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(this.root, path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Path.Combine(this.root, path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(this.root, path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return this.OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Path.Combine(this.root, path), mode, access, share));
        }
    }

    internal class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
