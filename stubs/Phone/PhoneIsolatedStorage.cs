// The phone stand-in: the app's isolated storage (what Forms' image cache keeps downloaded images
// in), a folder under the phone's data folder.
using System;
using System.IO;
using System.Threading.Tasks;
using StandIn;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    /// <summary>Paths are relative to the folder "isolated" in the phone's data folder.</summary>
    public sealed class PhoneIsolatedStorage : IIsolatedStorageFile
    {
        private static string Full(string path) => Path.Combine(PhoneStorage.DataFolder, "isolated", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
