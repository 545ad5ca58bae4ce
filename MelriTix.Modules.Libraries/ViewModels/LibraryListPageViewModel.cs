/*
 * Shows the library items of one folder, grouped by category, with a name search, and opens an
 * item when it is picked. OnNavigatingTo reads the "folder" parameter, subscribes to the library
 * service and filters each list it emits to that folder. It then fills two lists: Libraries,
 * sorted and grouped for display, and UnFilteredLibraries, flat and kept as the source for
 * LoadAllLibraries and SearchedResults. Picking an item checks connectivity and then navigates by
 * content type: a web page, a downloaded PDF in a viewer, or a video page for any other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Unity;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Models;
using System.Collections.ObjectModel;
using MelriTix.Modules.Libraries.Services;
using MelriTix.Core.Services;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class LibraryListPageViewModel : PrismBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Set from whether the service's list has any items at all, not just this folder's, so a
        /// folder with no matches hides the placeholder and shows an empty list.
        /// </summary>
        bool showPlaceHolder;
        public bool ShowPlaceHolder
        {
            get { return showPlaceHolder; }
            set
            {
                if (showPlaceHolder == value)
                    return;
                showPlaceHolder = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced as a whole rather than edited in place, so each load or search raises one
        /// property change.
        /// </summary>
        ObservableCollection<IGrouping<string, LibraryItem>> _libraries;
        public ObservableCollection<IGrouping<string, LibraryItem>> Libraries
        {
            get { return _libraries; }
            set
            {
                if (Equals(_libraries, value))
                    return;
                _libraries = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the folder's items before any search; it is assigned only when the service emits a
        /// non-empty list.
        /// </summary>
        List<LibraryItem> _masterLibraries;
        public List<LibraryItem> UnFilteredLibraries
        {
            get { return _masterLibraries; }
            set
            {
                if (Equals(_masterLibraries, value))
                    return;
                _masterLibraries = value;
                OnPropertyChanged();
            }
        }

        ILibraryService libraryService;
        private ILibraryService _libraryService
        {
            get => libraryService;
            set
            {
                if (Equals(libraryService, value))
                    return;
                libraryService = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand<LibraryItem> _selectedItemCommand;
        public DelegateCommand<LibraryItem> SelectedItemCommand
        {
            get => _selectedItemCommand;
            set
            {
                if (Equals(_selectedItemCommand, value))
                    return;
                _selectedItemCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The library service is resolved from the container here rather than passed in.
        /// </summary>
        public LibraryListPageViewModel(INavigationService navigationService, IUnityContainer unityContainer)
         : base(navigationService)
        {
            _libraryService = unityContainer.Resolve<ILibraryService>();
            SelectedItemCommand = new DelegateCommand<LibraryItem>(OnSelectedItemCommand);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        public async override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // Without a "folder" parameter nothing is loaded and the title is left as it was.
            if (parameters.ContainsKey("folder"))
            {
                string folder = (string)parameters["folder"];
                this.Title = folder;

                // The callback runs on every emission of the service's sequence, and each run
                // rebuilds both lists.
                _libraryService.GetAllLibraries()
                                  .Subscribe(libraries =>
                                  {
                                      if (libraries != null && libraries.Count() > 0)
                                      {
                                          ShowPlaceHolder = false;

                                          // OrderBy before GroupBy keeps names sorted inside each
                                          // group, and groups appear in order of their first name;
                                          // e.g. Beta (cat Y), Alpha (cat X), Gamma (cat X) in
                                          // this folder give X:[Alpha, Gamma], then Y:[Beta].
                                          var groupedLibraryItems = libraries.Where(library => library.Folder == folder).OrderBy(library => library.Name).GroupBy(library => library.LibraryCategoryName);

                                          this.Libraries = new ObservableCollection<IGrouping<String, LibraryItem>>(groupedLibraryItems);

                                          // Same folder filter, left unsorted and ungrouped, since
                                          // ShowGrouped sorts again on each search.
                                          UnFilteredLibraries = libraries.Where(e => e.Folder == folder).ToList();
                                      }
                                      else
                                      {
                                          ShowPlaceHolder = true;
                                      }
                                  });


            }
        }

        // Resets the search: every item of the folder.
        public void LoadAllLibraries()
        {
            ShowGrouped(UnFilteredLibraries);
        }

        // Matching ignores case and starts from every item of the folder, so each search stands
        // on its own.
        public void SearchedResults(string searchString)
        {
            // Both sides are lowered before Contains, so "lib" matches "My Library"; an empty
            // search string matches every item.
            ShowGrouped(UnFilteredLibraries.Where(library => library.Name.ToLower().Contains(searchString.ToLower())));
        }

        // Shows the items sorted by name and grouped by category, as on load.
        private void ShowGrouped(IEnumerable<LibraryItem> items)
        {
            Libraries = new ObservableCollection<IGrouping<string, LibraryItem>>(items.OrderBy(library => library.Name).GroupBy(library => library.LibraryCategoryName));
        }

        /// <summary>
        /// Offline selection only shows a toast; otherwise the int LibraryContentType is compared
        /// with ContentType to choose the target page.
        /// </summary>
        private async void OnSelectedItemCommand(LibraryItem library)
        {
            if (!IsConnected)
            {
                UserDialogs.Instance.Toast("No internet");
                return;
            }

            if (library.LibraryContentType == (int)ContentType.WebPage)
            {
                if (!String.IsNullOrWhiteSpace(library.Url))
                {
                    // The loading dialog stays up until the using block ends, after navigation has
                    // been awaited.
                    using (var dialog = UserDialogs.Instance.Loading())
                    {
                        var navparams = new NavigationParameters();

                        navparams.Add("library", library);
                        navparams.Add("url", library.Url);
                        navparams.Add("title", library.Name);

                        await _navigationService.NavigateAsync("LibraryWebViewPage", navparams);
                    }
                }
                else
                {
                    // A web page item with a blank Url shows an alert instead of navigating.
                    UserDialogs.Instance.Alert("An error occured");
                    return;
                }
            }
            else if (library.LibraryContentType == (int)ContentType.Pdf)
            {
                using (var dialog = UserDialogs.Instance.Loading())
                {
                    var fileService = DependencyService.Get<IFileManager>();
                    var localDownloadService = DependencyService.Get<IDownload>();
                    // With a ContentId of zero nothing is downloaded; the dialog is closed and the
                    // method returns.
                    if (library.ContentId != 0)
                    {
                        // The download address joins BackendUrl and the content id, e.g. id 42
                        // gives "{BackendUrl}/StoredFile/Download/42".
                        string url = $"{Core.Settings.LorverelSettings.BackendUrl}/StoredFile/Download/{library.ContentId}";
                        var path = await localDownloadService.DownloadFileAsync(url, library.Name ?? "");
                        // A blank path means the download produced no file; the dialog is closed
                        // first so the alert is not hidden behind it.
                        if (string.IsNullOrWhiteSpace(path))
                        {
                            dialog.Dispose();

                            UserDialogs.Instance.Alert("Error occured while trying to retrieve the file");


                            return;
                        }
                        
                        // Only a ".pdf" extension, in any case such as "DOC.PDF", opens the
                        // viewer; any other file just closes the dialog.
                        if (System.IO.Path.GetExtension(path).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
                        {
                            var navparams = new NavigationParameters();

                            navparams.Add("title", library.Name);
                            navparams.Add("canExport", library.CanExport);
                            navparams.Add("filePath", path);
                            // The viewer gets the content id as the file name, not the item's
                            // Name.
                            navparams.Add("fileName", $"{library.ContentId}");
                            try
                            {
                                await _navigationService.NavigateAsync("PdfViewPage", navparams);
                            }
                            catch (Exception)
                            {

                                throw;
                            }
                            
                        }

                    }
                    dialog.Dispose();
                    return;
                }

            }
            else
            {
                // Any other content type opens the video page on the main thread; the queued
                // lambda runs after this method has returned.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    using (var dialog = UserDialogs.Instance.Loading())
                    {
                        var navparams = new NavigationParameters();
                        navparams.Add("url", library.Url);
                        navparams.Add("title", library.Name);
                        navparams.Add("fileName", library.ContentId.ToString());
                        await _navigationService.NavigateAsync("VideoPage", navparams);
                        dialog.Dispose();
                    }

                });
            }

        }
    }
}
