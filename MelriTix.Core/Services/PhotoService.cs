using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MelriTix.Core.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace MelriTix.Core.Services
{
    /// <summary>
    /// Gets a photo from the phone: the user picks between the camera and the gallery.
    /// </summary>
    public class PhotoService
    {
        private const string TakePhoto = "Take photo";
        private const string ChoosePhoto = "Choose from gallery";

        /// <summary>
        /// Null when the user cancels, has no camera to take one, or picks nothing.
        /// </summary>
        public async Task<MediaFile> ChooseOrTakePhotoAsync()
        {
            var action = await UserDialogs.Instance.ActionSheetAsync("Add a photo", "Cancel", null, null, TakePhoto, ChoosePhoto);
            if (action == TakePhoto)
            {
                if (!CrossMedia.Current.IsCameraAvailable)
                {
                    UserDialogs.Instance.Alert("No camera is available on this phone.", "Camera");
                    return null;
                }
                return await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions());
            }
            if (action == ChoosePhoto)
            {
                return await CrossMedia.Current.PickPhotoAsync();
            }
            return null;
        }

        /// <summary>
        /// The photo's bytes and path, read at once; the camera is offered only when allowCamera
        /// is true, else the gallery opens straight away. Null when no photo comes back.
        /// </summary>
        public async Task<CustomImage> ChooseOrTakeCustomPhoto(bool allowCamera)
        {
            var file = allowCamera ? await ChooseOrTakePhotoAsync() : await CrossMedia.Current.PickPhotoAsync();
            if (file == null)
                return null;

            using (file)
            using (var stream = file.GetStream())
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                return new CustomImage { ImageByte = memory.ToArray(), ImagePath = file.Path };
            }
        }
    }
}
