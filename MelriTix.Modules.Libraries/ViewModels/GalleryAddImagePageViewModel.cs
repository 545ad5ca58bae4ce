/*
 * Turns one picked image into a gallery upload. OnNavigatingTo reads the file path, target folder
 * and MediaFile from the navigation parameters and fills ImageName, FileExtension, FolderId,
 * ImageByte and PreviewImage. OnSubmitCommand combines those with CommentText and the stored user
 * id into a LibraryContent, sends it through ILibraryService, goes back and shows an alert, and
 * broadcasts a gallery update only when the upload succeeds. OnNavigatingTo must therefore run
 * before submit, because the Name step reads ImageName and FileExtension. CancelCommand goes back
 * without uploading anything.
 */
using System;
using System.ComponentModel;
using System.IO;
using Acr.UserDialogs;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using Unity;
using Plugin.Media.Abstractions;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Services;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Core.Settings;
using FormsToolkit;
using MelriTix.Core.Helpers;

namespace MelriTix.Modules.Libraries.ViewModels
{
    /// <summary>
    /// Uploads one picked image with a description to a gallery folder, then goes back and reports
    /// the result.
    /// </summary>
    public class GalleryAddImagePageViewModel : PrismBaseViewModel
    {
        public GalleryAddImagePageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            // Both commands are created once here, and their setters notify the view of the
            // initial value.
            SubmitCommand = new DelegateCommand(OnSubmitCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
            _unityContainer = unityContainer;
            // The library service is resolved from the container, not injected, so any
            // ILibraryService registered in Unity is used.
            _libraryService = _unityContainer.Resolve<ILibraryService>();
        }

        /// <summary>
        /// Cancel passes no parameters back and sends no message, so the previous page keeps what
        /// it shows.
        /// </summary>
        private async void OnCancelCommand()
        {
            await _navigationService.GoBackAsync();
        }

        private async void OnSubmitCommand()
        {
            try
            {
                // IsSubmitting drops repeated taps while an upload is in progress.
                if (!IsSubmitting)
                {
                    // The loading dialog opens before the flag is set, and every exit path below
                    // hides it again.
                    UserDialogs.Instance.ShowLoading();
                    IsSubmitting = true;

                    // navparams stays empty, so the previous page gets no data back; news of a new
                    // image reaches it only through the message sent on success.
                    var navparams = new NavigationParameters();

                    // Name is ImageName with every occurrence of the extension removed, for
                    // example "cat.jpg" with ".jpg" gives "cat".
                    var libraryContent = new LibraryContent()
                    {
                        Description = CommentText,
                        AllowCommenting = 1,
                        AllowLiking = 1,
                        CanExport = 1,
                        CreatedByUserId = LorverelSettings.UserId,
                        FolderId = FolderId,
                        LibraryContentType = (int)GalleryType.Image,
                        Name = ImageName.Replace(FileExtension, ""),
                        Visibility = (int)VisibilityType.Public,
                        ImageByte = ImageByte,
                        FileExtension = FileExtension,
                        CreatedTimestamp = DateTime.Now
                    };

                    // A null result counts as a failed save, while a thrown exception skips the
                    // rest of this block and goes to the catch.
                    LibraryContent result = await _libraryService.AddLibraryContentAsync(libraryContent);
                    // The page goes back before the result is checked, so the alert appears on the
                    // previous page.
                    await _navigationService.GoBackAsync(navparams);

                    // HideLoading comes after the navigation, so the dialog also covers the move
                    // back.
                    UserDialogs.Instance.HideLoading();

                    if (result == null)
                        UserDialogs.Instance.Alert("An error occured trying to save you photo, please check your connectivity and try again");
                    else
                    {
                        // The "updateGalleryImages" message is sent only on success so that
                        // subscribers reload the gallery.
                        MessagingService.Current.SendMessage("updateGalleryImages");
                        UserDialogs.Instance.Alert("You have succesfully added the image");

                    }
                    // The flag is cleared on both the success and the null-result path, so another
                    // submit can start.
                    IsSubmitting = false;
                }
            }
            catch (Exception)
            {
                // IsSubmitting is reset here as well; otherwise a failed upload would block every
                // later submit.
                IsSubmitting = false;
                // An exception can happen after ShowLoading, so the dialog is hidden here as well.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert("An error occured trying to upload the image, please check the connectivity and try again");
            }
        }

        private bool isSubmitting;
        public bool IsSubmitting
        {
            get => isSubmitting;
            set
            {
                // Setting the same value raises no PropertyChanged; every setter in this class
                // follows this pattern.
                if (isSubmitting == value) return;
                isSubmitting = value;
                OnPropertyChanged();
            }
        }

        private string fileExtension;
        /// <summary>
        /// FileExtension is private and set only in OnNavigatingTo. It keeps the leading dot from
        /// DirectoryInfo.Extension, for example ".jpg", which is the form the Name replacement in
        /// OnSubmitCommand removes.
        /// </summary>
        private string FileExtension
        {
            get => fileExtension;
            set
            {
                if (string.Equals(fileExtension, value, StringComparison.Ordinal)) return;
                fileExtension = value;
                OnPropertyChanged();
            }
        }

        private byte[] imageByte;
        public byte[] ImageByte
        {
            get => imageByte;
            set
            {
                // Equals on arrays compares references, so assigning a new array with identical
                // bytes still raises PropertyChanged.
                if (Equals(imageByte, value)) return;
                imageByte = value;
                OnPropertyChanged();
            }
        }

        private string imageName;
        public string ImageName
        {
            get => imageName;
            set
            {
                if (string.Equals(imageName, value, StringComparison.Ordinal)) return;
                imageName = value;
                OnPropertyChanged();
            }
        }

        private string folderId;
        public string FolderId
        {
            get => folderId;
            set
            {
                if (string.Equals(folderId, value, StringComparison.Ordinal)) return;
                folderId = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand cancelCommand;
        public DelegateCommand CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value)) return;
                cancelCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand submitCommand;
        public DelegateCommand SubmitCommand
        {
            get => submitCommand;
            set
            {
                if (Equals(submitCommand, value)) return;
                submitCommand = value;
                OnPropertyChanged();
            }
        }

        private string commentText;
        public string CommentText
        {
            get => commentText;
            set
            {
                if (string.Equals(commentText, value, StringComparison.Ordinal)) return;
                commentText = value;
                OnPropertyChanged();
            }
        }

        private Image previewImage;
        public Image PreviewImage
        {
            get => previewImage;
            set
            {
                if (Equals(previewImage, value)) return;
                previewImage = value;
                OnPropertyChanged();
            }
        }

        private ILibraryService libraryService;
        private ILibraryService _libraryService
        {
            get => libraryService;
            set
            {
                if (Equals(libraryService, value)) return;
                libraryService = value;
                OnPropertyChanged();
            }
        }

        private IUnityContainer unityContainer;
        private IUnityContainer _unityContainer
        {
            get => unityContainer;
            set
            {
                if (Equals(unityContainer, value)) return;
                unityContainer = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads the picked file's path, target folder and MediaFile from the navigation
        /// parameters.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            parameters.TryGetValue("ownerType", out int? ownerType);
            parameters.TryGetValue("ownerId", out string ownerId);
            parameters.TryGetValue("previewImage", out string path);
            // TryGetValue leaves a missing key at its default. A missing "folderId" leaves
            // FolderId null, and that null is copied into LibraryContent.FolderId at submit.
            parameters.TryGetValue("folderId", out string currentFolderId);

            // The MediaFile is read only inside the path check below, where its stream supplies
            // the bytes that are uploaded.
            parameters.TryGetValue("file", out MediaFile file);

            // DirectoryInfo is used only to split the path into Name and Extension. It is built
            // before the empty check, so a null path throws here.
            var dir = new DirectoryInfo(path);
            // For a path such as "/photos/cat.jpg", Name gives "cat.jpg" and Extension gives
            // ".jpg".
            ImageName = dir.Name;
            FolderId = currentFolderId;

            if (!string.IsNullOrEmpty(path))
            {
                // A new Image is created for each navigation, and the string path is converted
                // implicitly to an ImageSource when it is assigned to Source.
                PreviewImage = new Image();
                PreviewImage.Source = path;

                string base64Str = IOHelper.ConvertPathToBase64String(path);
                FileExtension = dir.Extension;

                // The image bytes come from the MediaFile stream, not the path, so "file" must be
                // passed whenever "previewImage" is.
                using (Stream stream = file.GetStream())
                {
                    // The whole stream is copied into ImageByte, and those bytes are what
                    // AddLibraryContentAsync sends.
                    ImageByte = IOHelper.ConvertStreamToByteAr(stream);
                    // The MediaFile is disposed once its bytes are copied, so it cannot be read
                    // again after this page has taken its data.
                    file.Dispose();
                }
            }
        }
    }
}
