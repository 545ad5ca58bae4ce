// The phone stand-in: the Xamarin.Forms platform services a device supplies (what the Android
// head's Forms.Init sets up), so Forms runs headless: main thread, timers, named sizes and
// colours, hashes, streams, screen size and the system styles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    /// <summary>Device.PlatformServices for the phone stand-in.</summary>
    public sealed class PhonePlatform : IPlatformServices
    {
        private readonly PhoneLoop _loop;

        public PhonePlatform(PhoneLoop loop) { _loop = loop; }

        /// <summary>Installs the platform services, device info and system styles into Forms.</summary>
        public static void Init(PhoneLoop loop)
        {
            Device.PlatformServices = new PhonePlatform(loop);
            Ticker.SetDefault(null); // animations run on this phone's loop, not an earlier one's
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
        }

        public bool IsInvokeRequired => !_loop.IsUiThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(_loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>Android's text sizes, by NamedSize (Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption).</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            new double[] { 14, 10, 14, 17, 22, 16, 96, 24, 16, 12 }[(int)size];

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient(new ModernHttpClient.NativeMessageHandler()))
            {
                var response = await client.GetAsync(uri, cancellationToken);
                response.EnsureSuccessStatusCode();
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync());
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneIsolatedStorage();

        public void OpenUriAction(Uri uri) => PhoneScreen.Show("browser", uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _loop.PostQuiet(() =>
            {
                if (!callback()) timer.Dispose();
                else timer.Change(interval, Timeout.InfiniteTimeSpan);
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => PhoneScreen.Show("closed", "the app quit");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 360), 40));
    }

    /// <summary>An Android phone screen: 1080x1920 pixels at scale 3.</summary>
    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>Animation frames: each frame jumps a second ahead, so animations end at once.</summary>
    internal sealed class PhoneTicker : Ticker
    {
        private readonly PhoneLoop _loop;
        private Timer _timer;

        public PhoneTicker(PhoneLoop loop) { _loop = loop; }

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => _loop.PostQuiet(() => SendSignals(1000L)), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>The system styles (Device.Styles) that a platform's resources provide.</summary>
    internal sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.BodyStyleKey, Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }
}
