/*
 * Backs the event details page. On navigation it takes the event passed in, or looks it up by id
 * in the service's full list when that is null and a "featured" value is given. It then fills the
 * map center, region and single pin, the page title, the image URL and the RSVP button state. The
 * attend and not-attend commands build an RsvpResponse for the current event and save it through
 * the events service while a loading dialog shows. On success they pass it to ButtonManipulation,
 * the one place that sets the two enable flags and the two column widths. Other commands open the
 * device map app at the event's coordinates or go to the rating page, and each property setter
 * raises PropertyChanged only when the value changes.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Extensions;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.Options;
using MelriTix.Modules.Events.Services;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using CalloutPin = MelriTix.Core.Models.CalloutPin;
using Map = Xamarin.Essentials.Map;
namespace MelriTix.Modules.Events.ViewModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class EventDetailsPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        #region ImageUrlPlaceholder

        /// <summary>
        /// Default image URL, copied from the module options in the constructor.
        /// </summary>
        private string imageUrlPlaceholder;

        public string ImageUrlPlaceholder
        {
            get => imageUrlPlaceholder;
            set
            {
                // The ordinal compare skips the change notification only on an exact character
                // match, so "a.png" replacing "A.png" still raises it.
                if (string.Equals(imageUrlPlaceholder, value, StringComparison.Ordinal)) return;
                imageUrlPlaceholder = value;
                OnPropertyChanged(nameof(ImageUrlPlaceholder));
            }
        }

        #endregion

        #region ImageUrl

        /// <summary>
        /// Holds either the service-built URL for the event's image id or the placeholder URL,
        /// chosen in OnNavigatingTo.
        /// </summary>
        private string imageUrl;

        public string ImageUrl
        {
            get => imageUrl;
            set
            {
                if (string.Equals(imageUrl, value, StringComparison.Ordinal)) return;
                imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        #endregion

        #region RsvpResponse

        /// <summary>
        /// Latest answer for the shown event. It is loaded from the service on navigation and
        /// replaced by each attend or not-attend attempt before the save, so after a failed save it
        /// holds the unsaved answer.
        /// </summary>
        private RsvpResponse rsvpResponse;

        private RsvpResponse RsvpResponse
        {
            get => rsvpResponse;
            set
            {
                if (Equals(rsvpResponse, value)) return;
                rsvpResponse = value;
                OnPropertyChanged(nameof(RsvpResponse));
            }
        }
        #endregion
        #region EventPin

        /// <summary>
        /// Single pin marking the event. The constructor gives it an empty CalloutPin, and
        /// OnNavigatingTo replaces it only when the event has a longitude. CalloutClickedCommand
        /// reads its coordinates.
        /// </summary>
        private CalloutPin eventPin;

        public CalloutPin EventPin
        {
            get => eventPin;
            set
            {
                if (Equals(eventPin, value)) return;
                eventPin = value;
                OnPropertyChanged(nameof(EventPin));
            }
        }

        /// <summary>
        /// Map pin collection. OnNavigatingTo swaps in a new collection holding only EventPin, so
        /// the setter's reference check always raises a change there.
        /// </summary>
        private MvvmHelpers.ObservableRangeCollection<CalloutPin> _pins;

        public MvvmHelpers.ObservableRangeCollection<CalloutPin> Pins
        {
            get => _pins;
            set
            {
                if (_pins == value) return;
                _pins = value;
                this.OnPropertyChanged(nameof(Pins));
            }
        }

        #endregion
        /// <summary>
        /// Built from the event's latitude and longitude in OnNavigatingTo; MapRegion is derived
        /// from it.
        /// </summary>
        public Position MapCenter
        {
            get => _mapCenter;
            set
            {
                if (_mapCenter != value)
                {
                    _mapCenter = value;
                    this.OnPropertyChanged(nameof(MapCenter));
                }
            }
        }

        /// <summary>
        /// Visible map region, set once per navigation as a small span around MapCenter.
        /// </summary>
        public MapSpan MapRegion
        {
            get => _mapRegion;
            set
            {
                if (_mapRegion != value)
                {
                    _mapRegion = value;
                    this.OnPropertyChanged(nameof(MapRegion));
                }
            }
        }

        #region firstColumn

        /// <summary>
        /// ButtonManipulation sets this to 0 when the answer is "attending" and to 1* in every
        /// other case.
        /// </summary>
        private GridLength _firstColumn;

        public GridLength firstColumn
        {
            get => _firstColumn;
            set
            {
                if (EqualityComparer<GridLength>.Default.Equals(_firstColumn, value)) return;
                _firstColumn = value;
                OnPropertyChanged(nameof(firstColumn));
            }
        }

        #endregion

        #region SecondColumn

        /// <summary>
        /// ButtonManipulation sets this to 0 when the answer is "notattending" and to 1* in every
        /// other case.
        /// </summary>
        private GridLength secondColumn;

        public GridLength SecondColumn
        {
            get => secondColumn;
            set
            {
                if (EqualityComparer<GridLength>.Default.Equals(secondColumn, value)) return;
                secondColumn = value;
                OnPropertyChanged(nameof(SecondColumn));
            }
        }

        #endregion
        #region MapPosition

        /// <summary>
        /// Same coordinates as MapCenter, set alongside it.
        /// </summary>
        private Position mapPosition;

        public Position MapPosition
        {
            get => mapPosition;
            set
            {
                if (mapPosition == value) return;
                mapPosition = value;
                OnPropertyChanged(nameof(MapPosition));
            }
        }

        #endregion
        #region Event

        /// <summary>
        /// The event being shown. The RSVP, rating and title code all read it, so they rely on
        /// OnNavigatingTo having set it.
        /// </summary>
        private Event _event;

        public Event Event
        {
            get => _event;
            set
            {
                if (Equals(_event, value)) return;
                _event = value;
                OnPropertyChanged(nameof(Event));
            }
        }

        #endregion

        #region Commands
        #region OnRsvpClickedCommand

        private DelegateCommand onRsvpClickedCommand;

        public DelegateCommand OnRsvpClickedCommand
        {
            get => onRsvpClickedCommand;
            set
            {
                if (Equals(onRsvpClickedCommand, value)) return;
                onRsvpClickedCommand = value;
                OnPropertyChanged(nameof(OnRsvpClickedCommand));
            }
        }

        #endregion

        #region AttendCommand

        private DelegateCommand attendCommand;
        private Position _mapCenter;
        /// <summary>
        /// Typed as the interface, but the constructor fills it through a cast to EventsService.
        /// </summary>
        private IEventsService _dataService;
        private MapSpan _mapRegion;

        public DelegateCommand AttendCommand
        {
            get => attendCommand;
            set
            {
                if (Equals(attendCommand, value)) return;
                attendCommand = value;
                OnPropertyChanged(nameof(AttendCommand));
            }
        }

        #endregion

        #region NavigateToAddressCommand

        private DelegateCommand navigateToAddressCommand;

        public DelegateCommand NavigateToAddressCommand
        {
            get => navigateToAddressCommand;
            set
            {
                if (Equals(navigateToAddressCommand, value)) return;
                navigateToAddressCommand = value;
                OnPropertyChanged(nameof(NavigateToAddressCommand));
            }
        }

        #endregion

        #region NotAttendCommand

        private DelegateCommand notAttendCommand;

        public DelegateCommand NotAttendCommand
        {
            get => notAttendCommand;
            set
            {
                if (Equals(notAttendCommand, value)) return;
                notAttendCommand = value;
                OnPropertyChanged(nameof(NotAttendCommand));
            }
        }

        #endregion

        #region EnableAttendingButton

        /// <summary>
        /// True unless the stored answer is "attending"; only ButtonManipulation changes it.
        /// </summary>
        private bool enableAttendingButton;

        public bool EnableAttendingButton
        {
            get => enableAttendingButton;
            set
            {
                if (enableAttendingButton == value) return;
                enableAttendingButton = value;
                OnPropertyChanged(nameof(EnableAttendingButton));
            }
        }

        #endregion

        #region EnableNotAttendingButton

        /// <summary>
        /// True unless the stored answer is "notattending"; only ButtonManipulation changes it.
        /// </summary>
        private bool enableNotAttendingButton;

        public bool EnableNotAttendingButton
        {
            get => enableNotAttendingButton;
            set
            {
                if (enableNotAttendingButton == value) return;
                enableNotAttendingButton = value;
                OnPropertyChanged(nameof(EnableNotAttendingButton));
            }
        }

        #endregion
        #endregion

        #region RateCommand

        private DelegateCommand rateCommand;

        public DelegateCommand RateCommand
        {
            get => rateCommand;
            set
            {
                if (Equals(rateCommand, value)) return;
                rateCommand = value;
                OnPropertyChanged(nameof(RateCommand));
            }
        }

        #endregion

        #region Rated

        /// <summary>
        /// Reset to false on every navigation to this page. OnRateCommand refuses to open the
        /// rating page while it is true.
        /// </summary>
        private bool rated;

        public bool Rated
        {
            get => rated;
            set
            {
                if (rated == value) return;
                rated = value;
                OnPropertyChanged(nameof(Rated));
            }
        }

        #endregion

        #region Options

        /// <summary>
        /// Module configuration injected in the constructor; it supplies the placeholder image URL.
        /// </summary>
        private IEventModuleConfiguration options;

        public IEventModuleConfiguration Options
        {
            get => options;
            set
            {
                if (Equals(options, value)) return;
                options = value;
                OnPropertyChanged(nameof(Options));
            }
        }

        #endregion

        public EventDetailsPageViewModel(IEventModuleConfiguration eventModuleConfiguration, INavigationService navigationService, IEventsService service) : base(navigationService)
        {
            // The cast requires the injected IEventsService to be an EventsService or a subclass
            // of it. Any other implementation throws InvalidCastException here.
            _dataService = (EventsService)service;
            OnRsvpClickedCommand = new DelegateCommand(OnRsvpClicked);
            AttendCommand = new DelegateCommand(OnAttendCommand);
            NotAttendCommand = new DelegateCommand(OnNotAttendCommand);
            NavigateToAddressCommand = new DelegateCommand(OnNavigateToAddress);
            RateCommand = new DelegateCommand(OnRateCommand);
            // A blank response keeps the property non-null until OnNavigatingTo loads the stored
            // status.
            RsvpResponse = new RsvpResponse();
            _pins = new MvvmHelpers.ObservableRangeCollection<CalloutPin>();
            Pins = new MvvmHelpers.ObservableRangeCollection<CalloutPin>();
            EventPin = new CalloutPin();
            this.Options = eventModuleConfiguration;
            // Options must be assigned first, because this line reads from it.
            ImageUrlPlaceholder = this.Options.ImageUrlPlaceholder;


        }

        /// <summary>
        /// Returns the attend button's flag, which is false only once "attending" is the stored
        /// answer.
        /// </summary>
        private bool IsAttending()
        {
            return EnableAttendingButton;
        }

        /// <summary>
        /// Returns the not-attend button's flag, which is false only once "notattending" is the
        /// stored answer.
        /// </summary>
        private bool IsNotAttending()
        {
            return EnableNotAttendingButton;
        }

        private async void OnNotAttendCommand()
        {
            try
            {
                // IsConnected comes from the base view model. When it is false, nothing is saved
                // and only an alert shows.
                if (IsConnected)
                {

                    UserDialogs.Instance.ShowLoading("Saving response.");

                    // The status code and text are set as a pair. The text is what
                    // ButtonManipulation matches on after a successful save.
                    RsvpResponse = new RsvpResponse
                    {
                        EventId = Event.Id.ToString(),
                        AttendanceStatus = (int)AttendanceStatus.NotAttending,
                        AttendanceStatusText = "NotAttending"
                    };

                    // If the save throws, the catch below logs the exception and hides the loading
                    // dialog.
                    var isSuccessful = await _dataService.SaveRsvp(RsvpResponse);

                    if (isSuccessful)
                    {
                        UserDialogs.Instance.Toast("Successful");
                        ButtonManipulation(RsvpResponse);
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Sorry an error occured");
                    }

                    // Here the indicator closes after the toast. A failed save leaves the buttons
                    // unchanged.
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    UserDialogs.Instance.Alert("Please connect to the internet and try again");
                }
            }
            catch (Exception er)
            {
               Crashes.TrackError(er);
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                // Runs on every path, including the offline branch. It creates a loading dialog
                // through Loading() and disposes it straight away.
                UserDialogs.Instance.Loading().Dispose();
            }
        }

        private void OnNavigateToAddress()
        {
            // A null coordinate falls back to 0, so an event with Latitude 51.5 and no Longitude
            // opens the map at (51.5, 0).
            Event.TrySafe(async x =>
            {
                await Map.OpenAsync(x.Latitude ?? 0, x.Longitude ?? 0);
            });
        }

        private async void OnAttendCommand()
        {
            try
            {
                if (IsConnected)
                {
                    UserDialogs.Instance.ShowLoading("Saving response.");
                    RsvpResponse = new RsvpResponse
                    {
                        AttendanceStatus = (int)AttendanceStatus.Attending,
                        AttendanceStatusText = "Attending",
                        EventId = Event.Id.ToString()
                    };
                    // save the response
                    var isSuccessful = await _dataService.SaveRsvp(RsvpResponse);
                    // Unlike the not-attend path, the loading dialog closes before the toast or
                    // alert appears.
                    UserDialogs.Instance.HideLoading();
                    if (isSuccessful)
                    {
                        UserDialogs.Instance.Toast("Successful");
                        //attending button was clicked hence not attending button should be not disabled
                        ButtonManipulation(RsvpResponse);
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Sorry an error occured");
                    }
                }
                else
                {
                    UserDialogs.Instance.Alert("Please connect to the internet and try again");
                }
            }
            catch (Exception er)
            {
                // Logs to App Center and closes the loading dialog, which would otherwise stay
                // open if the save threw.
                Crashes.TrackError(er);
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                UserDialogs.Instance.Loading().Dispose();
            }

        }

        /// <summary>
        /// Only shows a "Pending" toast; nothing is awaited or saved.
        /// </summary>
        private async void OnRsvpClicked()
        {
            UserDialogs.Instance.Toast("Pending");
        }

        /// <summary>
        /// Maps the response's status text to button state and column widths. The chosen answer's
        /// button is disabled and its column collapsed to zero width, so only the opposite choice
        /// stays visible. For example, "Attending" gives first column 0 and second column 1*. A
        /// null response counts as no answer.
        /// </summary>
        private void ButtonManipulation(RsvpResponse response)
        {
            if (string.IsNullOrWhiteSpace(response?.AttendanceStatusText))
            {
                EnableAttendingButton = true;
                EnableNotAttendingButton = true;
                SecondColumn = new GridLength(1, GridUnitType.Star);
                firstColumn = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                // ToLower makes the match case-insensitive, so "NotAttending" from
                // OnNotAttendCommand becomes "notattending". "awaitingresponse" and any
                // unrecognized text give the same result as a missing answer: both buttons enabled
                // and both columns at 1*.
                switch (response.AttendanceStatusText.ToLower())
                {
                    case "attending":
                        EnableAttendingButton = false;
                        EnableNotAttendingButton = true;
                        SecondColumn = new GridLength(1, GridUnitType.Star);
                        firstColumn = new GridLength(0);
                        break;
                    case "notattending":
                        EnableAttendingButton = true;
                        EnableNotAttendingButton = false;
                        SecondColumn = new GridLength(0);
                        firstColumn = new GridLength(1, GridUnitType.Star);
                        break;
                    case "awaitingresponse":
                        EnableAttendingButton = true;
                        EnableNotAttendingButton = true;
                        SecondColumn = new GridLength(1, GridUnitType.Star);
                        firstColumn = new GridLength(1, GridUnitType.Star);
                        break;
                    default:
                        SecondColumn = new GridLength(1, GridUnitType.Star);
                        firstColumn = new GridLength(1, GridUnitType.Star);
                        EnableAttendingButton = true;
                        EnableNotAttendingButton = true;
                        break;
                }
            }

        }

        private void OnRateCommand()
        {
            // A true Rated stops here with an alert, before any navigation.
            if (Rated)
            {
                UserDialogs.Instance.Alert("You have already rated the event");
                return;
            }

            // Navigation runs on the main thread. Nothing awaits this lambda, so its exceptions
            // are caught and logged inside it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var navparams = new NavigationParameters();
                    // The rating page receives the current event under the "event" key.
                    navparams.Add("event", Event);
                    await _navigationService.NavigateAsync("RatingPage", navparams);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });
        }

        public async void OnNavigatingTo(INavigationParameters parameters)
        {
            // Reset on each visit, so a rating flag from an earlier visit does not block rating
            // this time.
            Rated = false;
            // The page loads only when "item" is present. Any other navigation leaves every field
            // except Rated as it was.
            if (parameters.ContainsKey("item"))
            {
                var eventId = (string)parameters["eventId"];
                Event = (Event)parameters["item"];

                // Check if event is null, this means the page is being accessed from deep link
                var featured = (string)parameters["featured"];
                // For example, with item null, featured "x" and eventId "42", the full list is
                // fetched and the event whose Id.ToString() is "42" is used.
                if (Event == null && featured != null)
                {
                    // The match compares the event Id's string form with the "eventId"
                    // parameter. The page waits for the latest list before it shows the event.
                    Event = (await _dataService.GetFullList()).FirstOrDefault(e => e.Id.ToString() == eventId);
                }

                // The map fields are filled only when Longitude has a value. Otherwise MapCenter,
                // MapRegion, EventPin and Pins keep their earlier values.
                if (Event.Longitude != null)
                {
                    MapCenter = new Position(Event.Latitude.Value, Event.Longitude.Value);
                    MapPosition = new
                        Position(Event.Latitude.Value, Event.Longitude.Value);
                    EventPin = new CalloutPin { Position = MapCenter, Latitude = MapCenter.Latitude, Longitude = MapCenter.Longitude, Title = "Event Location" };
                    Pins = new MvvmHelpers.ObservableRangeCollection<CalloutPin>();
                    Pins.Add(EventPin);
                    // 0.01 miles is about 16 meters, which gives a close view around the pin.
                    MapRegion = MapSpan.FromCenterAndRadius(MapCenter, Distance.FromMiles(0.01));
                }


                Title = Event.Name;
                #region ButtonManipulation
                // The stored status sets the initial button state through the same mapping used
                // after a save.
                RsvpResponse = await _dataService.GetEventAttendanceStatus(Event.Id);

                ButtonManipulation(RsvpResponse);

                #endregion

                // A blank or whitespace image id falls back to the placeholder from the options.
                if (!string.IsNullOrWhiteSpace(Event.EventImageId))
                {
                    ImageUrl = _dataService.GetFileUrl(Event.EventImageId);
                }
                else
                {
                    ImageUrl = Options.ImageUrlPlaceholder;
                }
            }

        }

        /// <summary>
        /// The getter builds a new DelegateCommand on each read, so every binding read gets a fresh
        /// instance.
        /// </summary>
        public DelegateCommand CalloutClickedCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    try
                    {
                        UserDialogs.Instance.ShowLoading();
                        // Opens the device map app at EventPin's coordinates. The loading dialog
                        // is hidden whether the call succeeds or throws.
                        await Map.OpenAsync(EventPin.Latitude, EventPin.Longitude);
                         UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }
    }
}
