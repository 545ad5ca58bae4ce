/*
 * Lets the user pick a town from a list fetched from the authentication service, with a search box
 * that narrows the list, and hands the chosen town back to the page that opened the picker. On
 * OnNavigatingTo, the towns the service observable delivers are sorted by name and stored twice:
 * in _list as the full set and in ListItems as what is shown. Each change to SearchQueryText
 * rebuilds ListItems from _list. Selecting an item navigates back with the town under the "town"
 * key, which UserProfilePageViewModel reads in its OnNavigatingTo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Services;
using MelriTix.Modules.UserProfile.Models;
using Prism.Navigation;
using Unity;
using Prism.Events;
using MelriTix.Core.Extensions;
using MelriTix.Core.ViewModels;
using Microsoft.AppCenter.Crashes;
using MelriTix.Modules.UserProfile.Services;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    public class TownPickerViewModel : PrismBaseViewModel, INavigationAware
    {
        string searchQueryText;
        bool isLoading;
        ObservableCollection<Town> listItems;
        DelegateCommand<Town> selectedItemCommand;
        IAuthenticationService authenticationService;

        public string SearchQueryText
        {
            get => searchQueryText;
            set
            {
                if (string.Equals(searchQueryText, value))
                    return;

                searchQueryText = value;
                OnPropertyChanged();
            }
        }
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading == value)
                    return;
                isLoading = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Full, unfiltered town list that the search filter always reads from; ListItems only ever
        /// holds a subset of it. It starts empty, so a search typed before the towns arrive shows
        /// nothing.
        /// </summary>
        List<Town> _list;

        public ObservableCollection<Town> ListItems
        {
            get => listItems;
            set
            {
                if (Equals(listItems, value))
                    return;

                listItems = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand<Town> SelectedItemCommand
        {
            get => selectedItemCommand;
            set
            {
                if (Equals(selectedItemCommand, value))
                    return;

                selectedItemCommand = value;
                OnPropertyChanged();
            }
        }

        IAuthenticationService _authenticationService
        {
            get => authenticationService;
            set
            {
                if (Equals(authenticationService, value))
                    return;

                authenticationService = value;
                OnPropertyChanged();
            }
        }

        public TownPickerViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _authenticationService = unityContainer.Resolve<IAuthenticationService>();

            ListItems = new ObservableCollection<Town>();
            SelectedItemCommand = new DelegateCommand<Town>(OnSelectedItemCommand);
            _list = new List<Town>();

            // Each query change replaces ListItems with a new collection instead of editing it in
            // place, so the setter raises the change. The match is a case-insensitive substring:
            // query "OAK" lowers to "oak" and keeps "Oakdale". An empty query matches every town,
            // because every string contains "". Where keeps the name order set when the towns were
            // loaded.
            this.ToObservable(x => x.SearchQueryText).Subscribe(
             x => ListItems = new ObservableCollection<Town>(_list.Where(e => e.Name.ToLower().Contains(x.ToLower())).ToList()));
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// The try/catch only covers starting the subscription. IsLoading goes false once the
        /// towns have come or failed; a failure of the request is reported like one here.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            try
            {
                Title = "Towns";
                IsLoading = true;

                var result = _authenticationService.GetTownsAsync();
                // The third callback turns the loading flag off when the request completes, and
                // the error callback turns it off on failure.
                result.Subscribe(towns =>
                {
                    // An empty result leaves _list and ListItems as they were, which is still
                    // empty on a first load.
                    if (towns.Count > 0)
                    {
                        // The list is sorted once here, so both the full list and every filtered
                        // result appear alphabetically.
                        towns = towns.OrderBy(e => e.Name).ToList();
                        _list = towns;
                        ListItems = new ObservableCollection<Town>(towns);
                    }
                },
                ex =>
                {
                    IsLoading = false;
                    Crashes.TrackError(ex);
                },
                () => IsLoading = false);
            }
            catch (Exception ex)
            {
                IsLoading = false;
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Goes back to the previous page instead of pushing a new one, passing the tapped town as
        /// the "town" parameter.
        /// </summary>
        private async void OnSelectedItemCommand(Town item)
        {
            var navParam = new NavigationParameters
            {
                { "town", item }
            };
            await _navigationService.GoBackAsync(navParam);
        }
    }

}
