// The phone stand-in: the platform parts the app fetches through DependencyService, as the
// Android head would register them. Files and downloads are real (in the app data folder, over
// the phone's network stack); device-only parts tell the screen what they did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Services;
using StandIn;
using Xamarin.Forms;

namespace PhoneStandIn
{
    /// <summary>Registers the platform parts with DependencyService.</summary>
    public static class PhoneDevice
    {
        public static void Register()
        {
            DependencyService.Register<IFileManager, PhoneFileManager>();
            DependencyService.Register<IDownload, PhoneDownload>();
            DependencyService.Register<IShare, PhoneShare>();
            DependencyService.Register<IQrScanningService, PhoneQrScanner>();
            DependencyService.Register<IBadgeNotification, PhoneBadge>();
            DependencyService.Register<IPushNotifications, PhonePush>();
            DependencyService.Register<IBaseUrl, PhoneBaseUrl>();
            DependencyService.Register<IVersionRetrievalService, PhoneVersion>();
            DependencyService.Register<ICloseApplication, PhoneClose>();
            DependencyService.Register<IOrientationHandler, PhoneOrientation>();
        }
    }

    /// <summary>Files in the app data folder; a relative name is taken from there.</summary>
    public sealed class PhoneFileManager : IFileManager
    {
        private static string Full(string name, bool directPath) =>
            directPath || Path.IsPathRooted(name) ? name : Path.Combine(PhoneStorage.DataFolder, name);

        public void CleanDir(string filePath)
        {
            var dir = Full(filePath, false);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
        }

        public void CreateDir(string filePath) => Directory.CreateDirectory(Full(filePath, false));

        public string SaveFile(string filename, Stream stream, bool directPath = false) =>
            Save(filename, directPath, path => { using (var file = File.Create(path)) stream.CopyTo(file); });

        public string SaveFile(string filename, byte[] buffer, bool directPath = false) =>
            Save(filename, directPath, path => File.WriteAllBytes(path, buffer));

        public string SaveFile(string filename, string buffer, bool directPath = false) =>
            Save(filename, directPath, path => File.WriteAllText(path, buffer));

        private static string Save(string filename, bool directPath, Action<string> write)
        {
            var path = Full(filename, directPath);
            write(path);
            return path;
        }

        public void LoadFileToStream(string filename, Stream stream, bool directPath = false)
        {
            using (var file = File.OpenRead(Full(filename, directPath))) file.CopyTo(stream);
        }

        public byte[] LoadFileToBufer(string filename, bool directPath = false) => File.ReadAllBytes(Full(filename, directPath));

        public string LoadFileToString(string filename, bool directPath = false) => File.ReadAllText(Full(filename, directPath));

        public void Open(string filename, bool directPath = false) => PhoneScreen.Show("open", Full(filename, directPath));
    }

    /// <summary>Downloads over the phone's network stack into the app data folder; returns the file's path, or "" when the server refused.</summary>
    public sealed class PhoneDownload : IDownload
    {
        public async Task<string> DownloadFileAsync(string url, string fileName)
        {
            var name = Path.GetFileName(fileName ?? "");
            if (string.IsNullOrWhiteSpace(name)) name = Path.GetFileName(new Uri(url).AbsolutePath);
            if (string.IsNullOrWhiteSpace(name)) name = "download";
            using (var client = new HttpClient(new ModernHttpClient.NativeMessageHandler()))
            using (var response = await client.GetAsync(url))
            {
                if (!response.IsSuccessStatusCode) return "";
                var folder = Path.Combine(PhoneStorage.DataFolder, "Downloads");
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, name);
                File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                return path;
            }
        }
    }

    public sealed class PhoneShare : IShare
    {
        public Task Show(string title, string message, string filePath)
        {
            PhoneScreen.Show("share", $"{title}: {message} [{filePath}]");
            return Task.CompletedTask;
        }
    }

    /// <summary>The QR camera: it sees the text given with the `scan` command, before or while it is open.</summary>
    public sealed class PhoneQrScanner : IQrScanningService
    {
        private static readonly object _lock = new object();
        private static readonly Queue<string> _seen = new Queue<string>();
        private static TaskCompletionSource<string> _open;

        public Task<string> ScanAsync(string loadingPlaceholder, string title)
        {
            lock (_lock)
            {
                if (_seen.Count > 0) return Task.FromResult(_seen.Dequeue());
                PhoneScreen.Show("scanner", title);
                _open = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                return _open.Task;
            }
        }

        /// <summary>Shows the text to the camera: an open scanner returns it, else the next scan does.</summary>
        public static void See(string text)
        {
            lock (_lock)
            {
                if (_open != null) { _open.SetResult(text); _open = null; }
                else _seen.Enqueue(text);
            }
        }

        /// <summary>Closes an open scanner without a result (back); false when none was open.</summary>
        public static bool Cancel()
        {
            lock (_lock)
            {
                if (_open == null) return false;
                _open.SetResult(null);
                _open = null;
                return true;
            }
        }

        internal static void Reset()
        {
            lock (_lock) { _seen.Clear(); _open = null; }
        }
    }

    public sealed class PhoneBadge : IBadgeNotification
    {
        public void SetBadge(int count) => PhoneScreen.Show("badge", count.ToString());
        public void RemoveBadge() => PhoneScreen.Show("badge", "none");
    }

    public sealed class PhonePush : IPushNotifications
    {
        public void Register() { }
        public void Unregister() { }
    }

    /// <summary>The base for local HTML content: the app data folder.</summary>
    public sealed class PhoneBaseUrl : IBaseUrl
    {
        public string Get() => new Uri(PhoneStorage.DataFolder + Path.DirectorySeparatorChar).AbsoluteUri;
    }

    /// <summary>The installed version: the setting RENVANO_VERSION, else 1.0.0.</summary>
    public sealed class PhoneVersion : IVersionRetrievalService
    {
        public string Version => Environment.GetEnvironmentVariable("RENVANO_VERSION") is string v && v != "" ? v : "1.0.0";
    }

    public sealed class PhoneClose : ICloseApplication
    {
        public void closeApplication() => PhoneScreen.Show("closed", "the app closed");
    }

    public sealed class PhoneOrientation : IOrientationHandler
    {
        public void ForceLandscape() { }
        public void ForcePortrait() { }
    }
}
