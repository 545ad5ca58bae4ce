/*
 * Shows the stations passed in through navigation as callout pins on a map centred on the stored
 * user location, recentres on a selected pin and opens a details page for a tapped facility
 * callout. OnNavigatingTo must run first: it sets the centre, position and a 10-mile region, keeps
 * the stations in _stations, and builds the pins from those that have coordinates.
 * PinSelectedCommand and OnCalloutClickedCommand then both read SelectedPin, so it must be set
 * before either runs. The callout handler finds the pin's station again in _stations by ItemId and
 * passes it to the details page.
 */
using Acr.UserDialogs;
using MelriTix.Core.Models;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.AroundMe.Statics;
using MelriTix.Modules.Facilities.Models;
using MelriTix.Modules.Facilities.Options;
using MelriTix.Modules.Facilities.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MelriTix.Modules.Facilities.ViewModels
{
    public class FacilityMapPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private ObservableCollection<CalloutPin> _pins;

        public ObservableCollection<CalloutPin> Pins
        {
            get { return _pins; }
            set
            {
                if (Equals(_pins, value))
                {
                    return;
                }

                _pins = value;
                RaisePropertyChanged();
            }
        }

        private List<CalloutPin> _calloutPins;
        public List<CalloutPin> CalloutPins
        {
            get { return _calloutPins; }
            set
            {
                if (Equals(_calloutPins, value))
                {
                    return;
                }

                _calloutPins = value;
                RaisePropertyChanged();
            }
        }

        private IEnumerable<Station> _stationItems;

        /// <summary>
        /// Holds the stations received in OnNavigatingTo, so the callout handler can map a pin back
        /// to its station. It starts as an empty list, so a lookup before navigation searches an
        /// empty sequence rather than null.
        /// </summary>
        private IEnumerable<Station> _stations
        {
            get { return _stationItems; }
            set
            {
                if (Equals(_stationItems, value))
                {
                    return;
                }

                _stationItems = value;
                RaisePropertyChanged();
            }
        }

        private Position _mapcenter;
        private readonly IStationsService _dataService;

        public Position MapCenter
        {
            get { return _mapcenter; }
            set
            {
                if (_mapcenter == value)
                {
                    return;
                }

                _mapcenter = value;
                RaisePropertyChanged();
            }
        }

        private CalloutPin _pin;
        public CalloutPin SelectedPin
        {
            get { return _pin; }
            set
            {
                if (Equals(_pin, value))
                {
                    return;
                }

                _pin = value;
                // The getter of PinSelectedCommand builds a new Command on every read, so raising
                // its change makes bindings fetch a fresh instance.
                RaisePropertyChanged(nameof(PinSelectedCommand));
                RaisePropertyChanged();
            }
        }

        private Position _mapPosition;
        public Position MapPosition
        {
            get { return _mapPosition; }
            set
            {
                if (_mapPosition == value)
                {
                    return;
                }

                _mapPosition = value;
                RaisePropertyChanged();
            }
        }

        private MapSpan _mapRegion;
        public MapSpan MapRegion
        {
            get { return _mapRegion; }
            set
            {
                if (_mapRegion == value)
                {
                    return;
                }

                _mapRegion = value;
                RaisePropertyChanged(nameof(PinSelectedCommand));
                RaisePropertyChanged();
            }
        }
        private DelegateCommand _goBackCommand;
        public DelegateCommand GoBackCommand
        {
            get { return _goBackCommand; }
            set
            {
                if (Equals(_goBackCommand, value))
                {
                    return;
                }

                _goBackCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand _calloutClickedCommand;
        public DelegateCommand CalloutClickedCommand
        {
            get { return _calloutClickedCommand; }
            set
            {
                if (Equals(_calloutClickedCommand, value))
                {
                    return;
                }

                _calloutClickedCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts _stations empty and creates both commands; pins and map state stay unset until
        /// OnNavigatingTo runs.
        /// </summary>
        public FacilityMapPageViewModel(IStationModuleConfiguration options, IStationsService service, INavigationService navigationService)
           : base(navigationService)
        {
            _dataService = service;
            
            GoBackCommand = new DelegateCommand(OnGoBackCommand);
            CalloutClickedCommand = new DelegateCommand(OnCalloutClickedCommand);
            _stations = new List<Station>();
        }

        /// <summary>
        /// Running the command keeps the current radius and moves the region's centre to the
        /// selected pin. For example, after OnNavigatingTo the radius stays 10 miles. SelectedPin
        /// is read without a null check.
        /// </summary>
        public Command PinSelectedCommand
        {
            get
            {
                return new Command(() =>
                {
                    MapRegion = MapSpan.FromCenterAndRadius(SelectedPin.Position, MapRegion.Radius);
                });
            }
        }

        private async void OnGoBackCommand()
        {
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// The loading overlay is shown, then the station lookup runs on a background task. Only
        /// pins of type PinFlags.Facility lead anywhere; other pin types do nothing.
        /// </summary>
        public void OnCalloutClickedCommand()
        {
            UserDialogs.Instance.ShowLoading();

            Task.Run(() => 
            {
                if (SelectedPin.Type == PinFlags.Facility)
                {
                    var navparams = new NavigationParameters();
                    // First() throws InvalidOperationException if no station has the pin's ItemId.
                    // The throw happens inside the task, which nothing awaits.
                    var station = _stations.Where(i => i.Id == SelectedPin.ItemId).First();

                    navparams.Add("item", station);   //Passing a station object as a parameter
                    // The navigation call is marshalled back to the main thread because this code
                    // runs on a thread-pool task.
                    Device.BeginInvokeOnMainThread(async () => {
                        await _navigationService.NavigateAsync("FacilityDetailsPage", navparams);
                    });
                }
            });

            // Task.Run is not awaited, so these lines run right after the task is queued, not
            // after navigation finishes.
            GC.Collect();
            UserDialogs.Instance.HideLoading();
        }
        

        /// <summary>
        /// Expects "items" to hold an ObservableCollection&lt;Station&gt;. A value of another type
        /// makes the cast throw. A null value makes stations?.Count() null, so the test is false
        /// and no pins are made.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            var stations = (ObservableCollection<Station>)parameters["items"];

            // Centre and position both start at the stored user location, and the region is a
            // 10-mile radius around it.
            MapCenter = Core.Settings.SheshaSettings.UserLocation;
            MapPosition = Core.Settings.SheshaSettings.UserLocation;
            MapRegion = MapSpan.FromCenterAndRadius(MapCenter, Distance.FromMiles(10));
            // Pins is reset before the stations are checked, so a navigation with no stations
            // leaves an empty map.
            Pins = new ObservableCollection<CalloutPin>();

           
            if (stations?.Count() > 0)
            {
                _stations = stations;

                if (stations?.Count() > 0)
                {
                    // Only stations with both Latitude and Longitude become pins. For example, 5
                    // stations with 2 missing a longitude give 3 pins.
                    CalloutPins = stations.Where(e => e.Latitude.HasValue && e.Longitude.HasValue).Select(MapPin.GetFacilityCalloutPin).ToList();
                    if (CalloutPins?.Count > 0)
                    {
                        Pins.Clear();
                        // Assigning a new collection, rather than adding to the old one, makes the
                        // Pins setter raise its change.
                        Pins = new ObservableCollection<CalloutPin>(CalloutPins);
                    }
                }
            }
        }

    }
}
