// Stand-in for Plugin.Media's CrossMedia: the phone's camera and photo gallery. The phone
// stand-in has no camera; picking from the gallery takes the file the user answers with.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using StandIn;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new PhoneMedia();
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync();
    }

    /// <summary>Where a taken photo is stored; nothing is set by the callers.</summary>
    public class StoreCameraMediaOptions
    {
    }

    internal class PhoneMedia : IMedia
    {
        public bool IsCameraAvailable => false;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            throw new NotSupportedException("This phone has no camera.");
        }

        /// <summary>The user answers with the path of a picture file; no answer, or no such file, picks nothing.</summary>
        public Task<MediaFile> PickPhotoAsync()
        {
            PhoneScreen.Show("open", "photo gallery");
            var path = PhoneScreen.NextAnswer();
            return Task.FromResult(!string.IsNullOrEmpty(path) && File.Exists(path) ? new MediaFile(path) : null);
        }
    }
}
