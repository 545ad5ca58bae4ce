/*
 * Builds a folder list from all library items, counting how many items fall in each folder, and
 * lets the user filter it by name and open a folder's item list. Init subscribes to the service's
 * library stream; on each non-empty emission it adds one entry per item, removes duplicate names
 * and keeps the result in UnFilteredFolders. SearchedResults narrows Folders, and LoadAllFolders
 * restores it from UnFilteredFolders. ShowPlaceHolder turns on when no libraries arrive or a
 * search finds nothing. Selecting a folder navigates to LibraryListPage with its name.
 */
using MoreLinq;
using Prism.Commands;
using Prism.Navigation;
using NavigationParameters = Prism.Navigation.NavigationParameters;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.Libraries.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity;

namespace MelriTix.Modules.Libraries.ViewModels
{

    /// <summary>
    /// Lists the folders of the library items with their counts and filters them by a search string.
    /// </summary>
    public class LibraryFoldersPageViewModel : ListItemPickerViewModel<LibraryModel>
    {

        private DelegateCommand<Folder> _selectedFolderItemCommand;
        private bool _showPlaceHolder;

        private List<Folder> _folders;
        /// <summary>
        /// Holds the full deduplicated result of the last load, which LoadAllFolders copies back
        /// into Folders.
        /// </summary>
        private List<Folder> _unFilteredFolders;

        private ILibraryService _libraryServiceField;
        private IListPageBaseOptions _options;

        public DelegateCommand<Folder> SelectedFolderItemCommand
        {
            get { return _selectedFolderItemCommand; }
            set
            {
                if (Equals(_selectedFolderItemCommand, value)) return;
                _selectedFolderItemCommand = value;
                OnPropertyChanged();
            }
        }

        public bool ShowPlaceHolder
        {
            get { return _showPlaceHolder; }
            set
            {
                if (_showPlaceHolder == value) return;
                _showPlaceHolder = value;
                OnPropertyChanged();
            }
        }

        public List<Folder> Folders
        {
            get { return _folders; }
            set
            {
                if (Equals(_folders, value)) return;
                _folders = value;
                OnPropertyChanged();
            }
        }

        public List<Folder> UnFilteredFolders
        {
            get { return _unFilteredFolders; }
            set
            {
                if (Equals(_unFilteredFolders, value)) return;
                _unFilteredFolders = value;
                OnPropertyChanged();
            }
        }

        private ILibraryService _libraryService
        {
            get { return _libraryServiceField; }
            set
            {
                if (Equals(_libraryServiceField, value)) return;
                _libraryServiceField = value;
                OnPropertyChanged();
            }
        }

        public IListPageBaseOptions Options
        {
            get { return _options; }
            set
            {
                if (Equals(_options, value)) return;
                _options = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The base class receives the LibraryFolderPage options, and the same object is kept in
        /// Options.
        /// </summary>
        public LibraryFoldersPageViewModel(
            IUnityContainer unityContainer,
            ILibraryModuleConfiguration libraryModuleConfiguration,
            INavigationService navigationService
        ) : base(libraryModuleConfiguration.LibraryFolderPage, navigationService)
        {

            _libraryService = unityContainer.Resolve<ILibraryService>();
            Options = libraryModuleConfiguration.LibraryFolderPage;

            // Starts empty because Init adds entries to this existing list rather than creating a
            // new one.
            Folders = new List<Folder>();
            SelectedFolderItemCommand = new DelegateCommand<Folder>(OnSelectedFolderItemCommand);
        }

        /// <summary>
        /// Only the folder name is passed on; the list page shows the items of that folder.
        /// </summary>
        private void OnSelectedFolderItemCommand(Folder folder)
        {
            var navparams = new NavigationParameters();
            navparams.Add("folder", folder.Name);
            _navigationService.NavigateAsync("LibraryListPage", navparams);
        }

        /// <summary>
        /// async void override: base handling runs first, and navigation does not wait for Init to
        /// finish.
        /// </summary>
        async public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            await Init();
        }

        async public override Task Init()
        {
            // The callback runs on each emission; Init returns without waiting for it.
            _libraryService.GetAllLibraries().Subscribe((libraries) =>
            {
                // A null or empty result shows the placeholder and leaves Folders as it was.
                if (libraries != null && libraries.Count() > 0)
                {
                    // One folder name per library item, so duplicates stay in this list. For folders
                    // A, A, B the counts are "(2)" for A and "(1)" for B.
                    List<string> folderNames = libraries.Select(e => e.Folder).ToList();
                    foreach (var folderName in folderNames)
                    {
                        Folders.Add(new Folder()
                        {
                            Name = folderName,
                            ItemCount = string.Format("({0})", folderNames.Count(e => e == folderName))
                        });
                    }
                    // DistinctBy keeps the first entry per name; every duplicate has the same
                    // count, so which one survives does not matter. For A, A, B, three entries
                    // become two.
                    Folders = Folders.DistinctBy(e => e.Name).ToList();
                    // Shares the same list instance as Folders, which stays intact because
                    // searches assign new lists to Folders instead of changing this one.
                    UnFilteredFolders = Folders;
                    ShowPlaceHolder = false;
                }
                else
                {
                    ShowPlaceHolder = true;
                }
            });

            await Task.FromResult(IsLoading);
        }

        /// <summary>
        /// Resets the search with a new list, so the change is told, and hides the placeholder;
        /// before a load has set UnFilteredFolders the list is empty.
        /// </summary>
        public void LoadAllFolders()
        {
            Folders = new List<Folder>(UnFilteredFolders ?? new List<Folder>());
            ShowPlaceHolder = false;
        }

        /// <summary>
        /// Filters the current Folders, not UnFilteredFolders, so repeated searches keep narrowing
        /// until LoadAllFolders runs. Matching is a case-insensitive substring test: "ph" keeps
        /// "Photos" and "Graphs", and an empty string keeps everything.
        /// </summary>
        public void SearchedResults(string searchString)
        {
            Folders = Folders.Where(r => r.Name.ToLower().Contains(searchString.ToLower())).ToList();
            PlaceHolderText = "Sorry we didn't find anything.";
            if (Folders.Count == 0)
            {
                ShowPlaceHolder = true;
            }
            else
            {
                ShowPlaceHolder = false;

            }

        }

        /// <summary>
        /// ItemCount is preformatted display text such as "(2)", not a number.
        /// </summary>
        public class Folder
        {
            public string Name { get; set; }
            public string ItemCount { get; set; }
        }
    }
}
