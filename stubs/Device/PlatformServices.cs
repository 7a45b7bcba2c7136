// Part of the phone stand-in: the platform services Xamarin.Forms asks of the phone.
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

namespace Phone
{
    sealed class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;
        readonly Action<string> notice;

        public PlatformServices(MainLoop loop, Action<string> notice)
        {
            this.loop = loop;
            this.notice = notice;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != loop.Thread;

        /// <summary>
        /// The theme here is always Light, whatever the system setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new LoopTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small or NamedSize.Caption => 12,
            NamedSize.Medium => 16,
            NamedSize.Large => 20,
            NamedSize.Title => 22,
            NamedSize.Header => 24,
            NamedSize.Subtitle => 18,
            _ => 14,
        };

        /// <summary>
        /// Every name gives Color.Default here; the name is ignored.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            var bytes = await client.GetByteArrayAsync(uri, cancellationToken);
            return new MemoryStream(bytes);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on this device");

        public void OpenUriAction(Uri uri) => notice("OPEN " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (!callback()) timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication() => notice("QUIT");

        /// <summary>
        /// Every view measures 100 by 40 here, whatever its content or constraints, whereas a real
        /// platform measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));

        sealed class LoopTicker : Ticker
        {
            readonly MainLoop loop;
            Timer timer;

            public LoopTicker(MainLoop loop) => this.loop = loop;

            protected override void EnableTimer() =>
                timer = new Timer(_ => loop.Post(__ => SendSignals(), null), null, 16, 16);

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>The phone's screen: 360 by 640 points.</summary>
    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
