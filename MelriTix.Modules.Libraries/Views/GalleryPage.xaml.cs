/*
 * Shows a library folder's content as a scrollable grid of square thumbnails that can be tapped.
 * OnNavigatingTo reads the folder id, fetches the content through the library service and, in
 * tabbed mode, filters it according to the page Title before handing it to SetContent. SetContent
 * turns each item into a GalleryImage, has OrderImages assign each one a row and a column, and
 * rebuilds the grid inside galleryImagesLayout. Each layout mode subscribes to the
 * "updateGalleryImages" message so that SetContent runs again with freshly fetched content, and
 * Destroy removes that subscription. The page's BindingContext view model and the Options resolved
 * in the constructor are shared by all of these steps.
 */
using FFImageLoading.Forms;
using FormsToolkit;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Modules.Libraries.Converters;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.Libraries.Services;
using MelriTix.Modules.Libraries.ViewModels;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MelriTix.Core.Settings;
using MelriTix.Modules.Libraries.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Unity;

namespace MelriTix.Modules.Libraries.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryPage : ContentPage, INavigatingAware, IDestructible
    {
        /// <summary>
        /// bootstrap tab number
        /// </summary>
        private int? _tabNumber;
        /// <summary>
        /// bootstrap tab number
        /// </summary>
        public int? TabNumber
        {
            get { return _tabNumber; }
            set
            {
                // Change notification is raised only when the value actually differs.
                if (_tabNumber == value) return;
                _tabNumber = value;
                OnPropertyChanged("TabNumber");
            }
        }


        private readonly ILibraryService _service;

        /// <summary>
        /// Resolved once in the constructor and read later when choosing the layout mode and the
        /// detail view type.
        /// </summary>
        private ILibraryModuleConfiguration _options;
        private ILibraryModuleConfiguration Options
        {
            get { return _options; }
            set
            {
                if (_options != value)
                {
                    _options = value;
                    OnPropertyChanged("Options");
                }
            }
        }

        public GalleryPage()
        {
            _service = ModuleLoader.Container.Resolve<ILibraryService>();
            Options = ModuleLoader.Container.Resolve<ILibraryModuleConfiguration>();

            // This must run before the next line, because galleryUploadButton only exists once the
            // XAML has been loaded.
            InitializeComponent();

            // On Android, uploading goes through this in-page button. On iOS, the toolbar item
            // added below is used instead.
            galleryUploadButton.IsVisible = Device.RuntimePlatform == Device.Android && Options.AllowAddingGalleryPictures;

            if (Device.RuntimePlatform == Device.iOS && Options.AllowAddingGalleryPictures)
            {
                // Clearing first removes any toolbar items declared in XAML, so the upload item is
                // the only one shown.
                ToolbarItems.Clear();

                var toolbar = new ToolbarItem {Icon = "upload.png"};
                // The binding resolves against the page's BindingContext, which must expose
                // AddPhotoCommand.
                toolbar.SetBinding(ToolbarItem.CommandProperty, "AddPhotoCommand");
                ToolbarItems.Add(toolbar);
            }
        }

        public async void OnNavigatingTo(INavigationParameters parameters)
        {
            // The "id" and "title" navigation parameters are optional. When "id" is missing or
            // blank, the page is left untouched.
            parameters.TryGetValue("id", out string id);
            parameters.TryGetValue("title", out string title);

            if (string.IsNullOrWhiteSpace(id))
            {
                return;
            }

            var vm = BindingContext as GalleryPageViewModel;

            // FolderId is set on the view model before any content is loaded.
            vm.FolderId = id;

            var contents = await _service.GetAllLibraryContentAsync(id);

            // In tabbed mode the filter depends on the page Title, compared in lower case. A Title
            // that matches none of the three values gets no content.
            if (Options.GalleryViewType == GalleryViewType.TabbedGalleryView)
            {
                if (Title.ToLower().Equals("my photos"))
                {
                    // Only items created by the current user are kept for this tab.
                    contents = contents.Where(r =>
                        r.CreatedByUserId == SheshaSettings.UserId).ToList();

                    emptyPlaceholderLabel.Text = "When you share photos, they will appear in this section of the gallery and will be visible for others to see.";

                    SetContent(contents, id);

                    // get latest contents from backend
                    MessagingService.Current.Subscribe("updateGalleryImages", async (m) =>
                    {
                        contents = await _service.GetAllLibraryContentAsync(id);
                        // The refresh applies the same owner filter again, so items from other
                        // users do not appear here.
                        contents = contents.Where(r => r.CreatedByUserId == SheshaSettings.UserId).ToList();

                        SetContent(contents, id);
                        await Task.Delay(500);
                    });
                }

                if (Title.ToLower().Equals("event photos"))
                {
                    // Only items created from the backend are kept. No refresh subscription is
                    // made here, so new uploads appear on this tab only after the page is reached
                    // again.
                    contents = contents.Where(r => r.IsCreatedFromBackend).ToList();

                    emptyPlaceholderLabel.Text = "When other attendees and the events team share photos, they will appear in this section of the gallery and will be visible for others to see.";

                    SetContent(contents, id);
                }

                if (Title.ToLower().Equals("feeds"))
                {
                    // The feeds tab fetches the unfiltered content again and discards the earlier
                    // result.
                    contents = await _service.GetAllLibraryContentAsync(id);
                    emptyPlaceholderLabel.Text = "When other attendees share photos, they will appear in this section of the gallery and will be visible for others to see.";

                    SetContent(contents, id);

                    // get latest from backend
                    MessagingService.Current.Subscribe("updateGalleryImages", async (m) =>
                    {
                        contents = await _service.GetAllLibraryContentAsync(id);
                        var freshContents = new List<LibraryContent>();
                        freshContents.AddRange(contents);

                        SetContent(freshContents, id);
                        await Task.Delay(500);
                    });
                }
            }
            else
            {
                // Outside tabbed mode, the page title comes from the navigation parameter.
                Title = title;

                SetContent(contents, id);

                // get latest contents after an upload
                MessagingService.Current.Subscribe("updateGalleryImages", async (m) => SetContent(await _service.GetAllLibraryContentAsync(id), id));
            }
        }

        /// <summary>
        /// Drops the refresh subscriptions made above once the page is removed, so a page left
        /// is neither kept alive nor reloaded by later uploads.
        /// </summary>
        public void Destroy()
        {
            MessagingService.Current.Unsubscribe("updateGalleryImages");
        }

        /// <summary>
        /// This value is static and shared by every GalleryPage. OrderImages wraps rows at this
        /// width, and SetContent uses it to count rows.
        /// </summary>
        public static int Columns { get; set; } = 3;

        /// <summary>
        /// Builds tiles from the given items and replaces the displayed grid.
        /// </summary>
        public void SetContent(IEnumerable<LibraryContent> contents, string folderId)
        {
            var vm = BindingContext as GalleryPageViewModel;
            var imageConverter = new PlaceholderIfNoImageConverter();

            var images = contents.Select(e =>
            {
                // Appends the session token once; the Contains check keeps a second pass over the
                // same item from adding it again, TrimEnd avoids a doubled '?', and a URL with a
                // query takes the token after '&'. This only rewrites ContentUrl, the full-size
                // image, not the ImageUrl used for thumbnails.
                if (!string.IsNullOrWhiteSpace(e.ContentUrl) && !e.ContentUrl.Contains("access_token"))
                {
                    e.ContentUrl = e.ContentUrl.TrimEnd('?').WithAccessToken();
                }

                // The thumbnail and the large URL both go through the converter. OwnerId carries
                // the item's Id so that a tap can refer back to it.
                return new GalleryImage
                {
                    Description = e.Description ?? "",
                    ImageUrl = (string)imageConverter.Convert(e.ImageUrl, null, null, null),
                    ImageUrlLarge = (string)imageConverter.Convert(e.ContentUrl, null, null, null),
                    OwnerId = e.Id,
                    folderId = folderId
                };
            }).ToList();


            // With no items, the current grid or placeholder is left exactly as it is.
            if (images.Count() > 0)
            {
                var squareImages = OrderImages(images);

                // The view model's image list is filled only for the full-image detail view.
                if (Options.GalleryDetailViewType == GalleryDetailViewType.FullIMage)
                {
                    vm.GalleryImageList = new ObservableCollection<GalleryImage>(squareImages);
                }

                var dashboard = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 2,
                    RowSpacing = 2
                };

                var scroll = new ScrollView
                {
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                // The row count is the ceiling of count / Columns. For example, 7 images with
                // Columns = 3 gives 7 / 3 = 2, and the remainder 1 adds one more, for 3 rows of
                // 120 units each.
                Enumerable.Range(0, (squareImages.Count() / Columns) + (squareImages.Count() % Columns == 0 ? 0 : 1)).ToList().ForEach(x => dashboard.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) }));
                // Three equal star-width columns split the available width.
                Enumerable.Range(0, 3).ToList().ForEach(x => dashboard.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }));

                squareImages.ForEach(x =>
                {
                    var galleryImage = new GalleryImageView(x);
                    // Each tile is placed at the Row and Column that OrderImages assigned to it.
                    dashboard.Children.Add(galleryImage, x.Column, x.Row);
                });

                placeHolderStackLayout.IsVisible = false;
                galleryImagesLayout.IsVisible = true;

                scroll.Content = dashboard;

                // The previous scroll view is removed first, so a refresh replaces the grid
                // instead of stacking a second one beneath it.
                galleryImagesLayout.Children.Clear();
                galleryImagesLayout.Children.Add(scroll);
            }
        }

        /// <summary>
        /// Fills the grid row by row and sets Row and Column on the items passed in. For example,
        /// with Columns = 3, indices 0 to 2 go to row 0, index 3 resets the column to row 1, column
        /// 0, and index 4 goes to row 1, column 1. An empty input returns an empty list.
        /// </summary>
        public static List<GalleryImage> OrderImages(List<GalleryImage> images)
        {
            List<GalleryImage> galleryImages = new List<GalleryImage>();

            int columnIndex = 0;
            int rowIndex = 0;
            foreach (GalleryImage galleryImage in images)
            {
                if (columnIndex == Columns)
                {
                    columnIndex = 0;
                    rowIndex = rowIndex + 1;
                }
                galleryImage.Row = rowIndex;
                galleryImage.Column = columnIndex;
                galleryImages.Add(galleryImage);
                columnIndex = columnIndex + 1;
            }

            return galleryImages;

        }

        /// <summary>
        /// A single tile that shows a cropped thumbnail and forwards taps.
        /// </summary>
        private class GalleryImageView : ContentView
        {
            public GalleryImageView(GalleryImage square)
            {
                var relativeLayout = new RelativeLayout();

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The binding resolves through the BindingContext inherited from the page, and the
                // tapped GalleryImage is passed as the command parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "SelectedItemCommand");
                tapGestureRecognizer.CommandParameter = square;
                relativeLayout.GestureRecognizers.Add(tapGestureRecognizer);

                // The thumbnail is decoded at 150 by 150 to save memory. The same placeholder
                // image is shown while the picture loads and if loading fails.
                var cachedImage = new CachedImage
                {
                    Source = square.ImageUrl,
                    Aspect = Aspect.AspectFill,
                    LoadingPlaceholder = "report_placeholder.png",
                    ErrorPlaceholder = "report_placeholder.png",
                    DownsampleToViewSize = true,
                    DownsampleWidth = 150,
                    DownsampleHeight = 150,
                    HorizontalOptions = LayoutOptions.Fill
                };

                // The image is pinned to the tile's origin and sized to the tile's full width and
                // height.
                relativeLayout.Children.Add(cachedImage,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent((parent) => { return parent.Width; }),
                    Constraint.RelativeToParent((parent) => { return parent.Height; })
                );

                // Clipping crops the part of an AspectFill image that overflows the tile.
                relativeLayout.IsClippedToBounds = true;

                Content = relativeLayout;
            }
        }
    }
}
