using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Data;
using MelriTix.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using MelriTix.Modules.Facilities.Options;
using MelriTix.Modules.Facilities.Services;
using MelriTix.Modules.Facilities.Models;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace MelriTix.Modules.Facilities.ViewModels
{
    public class FacilitiesListPageViewModel : ListItemPickerViewModel<Station>, IDataService<Station>
    {
        /// <summary>
        /// Each setter raises PropertyChanged only when the value actually changes, so assigning an
        /// equal value does not refresh bindings.
        /// </summary>
        public IStationModuleConfiguration Options { get => _options; set { if (Equals(_options, value)) return; _options = value; OnPropertyChanged(nameof(Options)); } }
        public bool IsRefreshing { get => _isRefreshing; set { if (_isRefreshing == value) return; _isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); } }
        public DelegateCommand<string> FilterFacilitiesCommand { get => _filterFacilitiesCommand; set { if (Equals(_filterFacilitiesCommand, value)) return; _filterFacilitiesCommand = value; OnPropertyChanged(nameof(FilterFacilitiesCommand)); } }
        public DelegateCommand IOSFilterFacilitiesCommand { get => _iOSFilterFacilitiesCommand; set { if (Equals(_iOSFilterFacilitiesCommand, value)) return; _iOSFilterFacilitiesCommand = value; OnPropertyChanged(nameof(IOSFilterFacilitiesCommand)); } }
        public DelegateCommand RefreshCommand { get => _refreshCommand; set { if (Equals(_refreshCommand, value)) return; _refreshCommand = value; OnPropertyChanged(nameof(RefreshCommand)); } }
        public DelegateCommand ShowMapCommand { get => _showMapCommand; set { if (Equals(_showMapCommand, value)) return; _showMapCommand = value; OnPropertyChanged(nameof(ShowMapCommand)); } }
        public string EmptyStatusText { get => _emptyStatusText; set { if (string.Equals(_emptyStatusText, value, StringComparison.Ordinal)) return; _emptyStatusText = value; OnPropertyChanged(nameof(EmptyStatusText)); } }
        public Dictionary<int, string> FacilityTypes { get => _facilityTypes; set { if (Equals(_facilityTypes, value)) return; _facilityTypes = value; OnPropertyChanged(nameof(FacilityTypes)); } }
        #region Fields
        private IStationModuleConfiguration _options;
        private bool _isRefreshing;
        private DelegateCommand<string> _filterFacilitiesCommand;
        private DelegateCommand _iOSFilterFacilitiesCommand;
        private DelegateCommand _refreshCommand;
        private DelegateCommand _showMapCommand;
        private string _emptyStatusText;
        private Dictionary<int, string> _facilityTypes;
        private readonly IStationsService _service;
        #endregion
        /// <summary>
        /// options must not be null, because its FacilityList reaches the base constructor before
        /// Options is assigned.
        /// </summary>
        public FacilitiesListPageViewModel(IStationModuleConfiguration options, IStationsService service, INavigationService navigationService) : base(options.FacilityList, navigationService)
        {
            _service = service;
            Options = options;
            FilterFacilitiesCommand = new DelegateCommand<string>(OnFilterCommand);
            IOSFilterFacilitiesCommand = new DelegateCommand(async () => await OnIOSFilteringCommand());
            RefreshCommand = new DelegateCommand(OnRefreshCommand);
            ShowMapCommand = new DelegateCommand(OnShowMapCommand);
        }

        private async void OnRefreshCommand()
        {
            // Load stations
            IsRefreshing = true;
            var stations = await _service.GetCurrentFacilityListAsync(1);
            // An empty result keeps the previous list and EmptyStatusText, so a refresh never
            // clears what is already shown.
            if (stations.Count() > 0)
            {
                EmptyStatusText = "No new incidents reported";
                ListItems = new MvvmHelpers.ObservableRangeCollection<Station>(stations);
            }
            // IsRefreshing goes back to false even when no stations come back, which lets the
            // pull-to-refresh indicator stop.
            IsRefreshing = false;
        }

        public IObservable<IEnumerable<Station>> GetFullList()
        {
            return _service.GetFullList();
        }

        public IEnumerable<ItemPickerListGrouping<string, Station>> GroupListAsync(List<Station> items)
        {
            return _service.GroupListAsync(items);
        }

        public IEnumerable<Station> QueryList(IEnumerable<Station> list, string query)
        {
            return _service.QueryList(list, query);
        }

        public async Task UpdateReferenceList()
        {
            try
            {
                var refList = await _service.FacilityReferenceList();

                // ToDictionary throws on a duplicate Id. The catch below reports it, and
                // FacilityTypes keeps its previous value.
                FacilityTypes = refList.ToDictionary(e => e.Id, e => e.Name);

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void OnShowMapCommand()
        {
            var navparams = new NavigationParameters();
            // ListItems holds the current filtered or searched view, not AllItems, so the map
            // shows the same stations as the list.
            navparams.Add("items", ListItems);
            _navigationService.NavigateAsync(nameof(Views.FacilityMapPage), navparams);
        }

        private void OnFilterCommand(string param)
        {
            // "Cancel" is the cancel button text given to the action sheet, so choosing it leaves
            // the current list as it is.
            if (param == "Cancel")
            {
                return;
            }
            else if (string.IsNullOrEmpty(param) || param == "All Facilities")
            {
                UpdateList(AllItems);
            }
            else
            {
                // Types are matched by display name, so if two types share a name the first key
                // wins. With no match, FirstOrDefault gives 0, and only stations whose
                // FacilityType is 0 are kept.
                var key = FacilityTypes.Where(e => e.Value == param).Select(e => e.Key).FirstOrDefault();
                MvvmHelpers.ObservableRangeCollection<Station> newList = new MvvmHelpers.ObservableRangeCollection<Station>(AllItems.Where(e => e.FacilityType == key).ToList());

                UpdateList(newList);
            }

        }

        private async Task OnIOSFilteringCommand()
        {
            // FacilityTypes must be loaded first, through UpdateReferenceList, before the sheet or
            // a named filter is used.
            var types = FacilityTypes.Select(e => e.Value).ToList();
            // "All Facilities" goes first in the sheet, and OnFilterCommand matches this exact
            // text to show every station, so both strings must stay identical.
            types.Insert(0, "All Facilities");
            var action = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync("Filter your facilities", "Cancel",null, null, types.ToArray());
            // This runs after the sheet closes, so a choice made before the full list exists is
            // dropped rather than filtering nothing.
            if(AllItems == null)
            {
                return;
            }

            OnFilterCommand(action);
        }
    }
}
