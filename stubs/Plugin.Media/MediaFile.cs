// Stand-in for Plugin.Media.Abstractions' MediaFile: a picked or taken photo, as a file.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    /// <summary>A photo file: its path, and a fresh read stream over the file until disposed.</summary>
    public class MediaFile : IDisposable
    {
        private readonly string _path;
        private bool _disposed;

        public MediaFile(string path)
        {
            _path = path;
        }

        public string Path => _path;

        public Stream GetStream()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(MediaFile));
            return File.OpenRead(_path);
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
