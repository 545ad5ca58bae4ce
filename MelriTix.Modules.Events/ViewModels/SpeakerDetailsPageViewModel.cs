/*
 * Backs an event details page: on navigation it loads the chosen event, its attendance status and
 * its image URL, then lets the user answer Attending or Not attending and open a rating page.
 * OnNavigatingTo takes the Event from the navigation parameters, or looks it up by id in the
 * cached event list when the passed item is null and a featured value is present. It then asks the
 * service for the RSVP and passes it to ButtonManipulation. ButtonManipulation is where the two
 * button enable flags and the two grid column widths are set from the RSVP status text. The attend
 * commands build a fresh RsvpResponse and save it through the service. On success they feed it
 * back to ButtonManipulation so the page shows the new answer.
 */
using System;
using System.Linq;
using System.Reactive.Linq;

using MelriTix.Core.Extensions;
using MelriTix.Modules.Events.Services;
using MelriTix.Modules.Events.Models;
using MelriTix.Core.ViewModels;

using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;

using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;

using Xamarin.Forms;

namespace MelriTix.Modules.Events.ViewModels
{
    public class SpeakerDetailsPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private string _imageUrl;
        /// <summary>
        /// Raises change notification only when the URL actually changes, compared ordinally;
        /// OnNavigatingTo sets it from GetFileUrl.
        /// </summary>
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                if (string.Equals(_imageUrl, value, StringComparison.Ordinal))
                    return;
                _imageUrl = value;
                OnPropertyChanged();
            }
        }

        private RsvpResponse _rsvpResponse;
        /// <summary>
        /// Latest RSVP loaded from or sent to the server. It is kept private but still raises
        /// change notification when replaced.
        /// </summary>
        private RsvpResponse RsvpResponse
        {
            get => _rsvpResponse;
            set
            {
                if (Equals(_rsvpResponse, value))
                    return;
                _rsvpResponse = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Injected service; the constructor casts it and requires it to be an EventsService.
        /// </summary>
        private IEventsService _dataService;

        private GridLength _firstColumn;
        /// <summary>
        /// Width of the first grid column, set only by ButtonManipulation, which collapses it to 0
        /// when the status is attending and gives it one star otherwise.
        /// </summary>
        public GridLength firstColumn
        {
            get
            {
                return _firstColumn;
            }
            set
            {
                if (_firstColumn.Equals(value)) return;
                _firstColumn = value;
                OnPropertyChanged();
            }
        }
        private GridLength _secondColumn;
        /// <summary>
        /// Width of the second grid column; ButtonManipulation collapses it to 0 when the status is
        /// notattending and gives it one star otherwise.
        /// </summary>
        public GridLength SecondColumn
        {
            get
            {
                return _secondColumn;
            }
            set
            {
                if (_secondColumn.Equals(value)) return;
                _secondColumn = value;
                OnPropertyChanged();
            }
        }

        private Event _event;
        /// <summary>
        /// The attend commands and OnNavigatingTo read Id, Name or EventImageId from this without a
        /// null check, so it must be set before they run.
        /// </summary>
        public Event Event
        {
            get
            {
                return _event;
            }
            set
            {
                if (Equals(_event, value))
                {
                    return;
                }

                _event = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _onRsvpClickedCommand;
        public DelegateCommand OnRsvpClickedCommand
        {
            get
            {
                return _onRsvpClickedCommand;
            }
            set
            {
                if (Equals(_onRsvpClickedCommand, value))
                    return;
                _onRsvpClickedCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _attendCommand;
        public DelegateCommand AttendCommand
        {
            get
            {
                return _attendCommand;
            }

            set
            {
                if (Equals(_attendCommand, value)) return;

                _attendCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _notAttendCommand;
        public DelegateCommand NotAttendCommand
        {
            get
            {
                return _notAttendCommand;
            }

            set
            {
                if (Equals(_notAttendCommand, value)) return;

                _notAttendCommand = value;
                OnPropertyChanged();
            }
        }        

        private bool _enableAttendingButton;
        /// <summary>
        /// Bound enable flag for the Attending button; ButtonManipulation sets it false only when
        /// the current answer is already attending.
        /// </summary>
        public bool EnableAttendingButton
        {
            get => _enableAttendingButton;
            set
            {
                if (_enableAttendingButton == value)
                    return;
                _enableAttendingButton = value;
                OnPropertyChanged();
            }
        }

        private bool _enableNotAttendingButton;
        /// <summary>
        /// Bound enable flag for the Not attending button; it is false only when the current answer
        /// is notattending.
        /// </summary>
        public bool EnableNotAttendingButton
        {
            get => _enableNotAttendingButton;
            set
            {
                if (_enableNotAttendingButton == value)
                    return;
                _enableNotAttendingButton = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _rateCommand;
        public DelegateCommand RateCommand
        {
            get
            {
                return _rateCommand;
            }

            set
            {
                if (Equals(_rateCommand, value)) return;

                _rateCommand = value;
                OnPropertyChanged();
            }
        }        


        private bool _rated;
        /// <summary>
        /// Reset to false on each navigation to the page; when true, OnRateCommand shows an alert
        /// instead of opening the rating page.
        /// </summary>
        public bool Rated
        {
            get => _rated;
            set
            {
                if (_rated == value)
                    return;
                _rated = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The cast requires the injected IEventsService to be an EventsService, and any other
        /// implementation throws InvalidCastException here. RsvpResponse starts as an empty object
        /// until OnNavigatingTo loads the real one.
        /// </summary>
        public SpeakerDetailsPageViewModel(INavigationService navigationService, IEventsService service) : base(navigationService)
        {
            this._dataService = (EventsService)service;
            OnRsvpClickedCommand = new DelegateCommand(OnRsvpClicked);
            AttendCommand = new DelegateCommand(OnAttendCommand);
            NotAttendCommand = new DelegateCommand(OnNotAttendCommand);
            RateCommand = new DelegateCommand(OnRateCommand);
            RsvpResponse = new RsvpResponse();

        }

        private bool IsAttending()
        {
            return EnableAttendingButton;
        }
        private bool IsNotAttending()
        {
            return EnableNotAttendingButton;
        }

        /// <summary>
        /// Saves a Not attending answer. This runs as async void from a command, so exceptions are
        /// caught here. A null Event, for example, throws at Event.Id, and the exception is tracked
        /// and the loader hidden.
        /// </summary>
        private async void OnNotAttendCommand()
        {
            try
            {
                if (IsConnected)
                {
                    UserDialogs.Instance.ShowLoading("Saving response.");
                    // A new object is built for each answer so that ButtonManipulation gets
                    // exactly the status that was saved. "NotAttending" lowercases to
                    // "notattending", which enables Attending, disables Not attending and
                    // collapses SecondColumn to 0.
                    RsvpResponse = new RsvpResponse();
                    RsvpResponse.EventId = Event.Id.ToString();
                    RsvpResponse.AttendanceStatus = (int)AttendanceStatus.NotAttending;
                    RsvpResponse.AttendanceStatusText = "NotAttending";

                    var isSuccessful = await _dataService.SaveRsvp(RsvpResponse);
                    // On a false result an alert is shown and the buttons keep their previous
                    // state.
                    if (isSuccessful == true)
                    {
                        UserDialogs.Instance.Toast("Successful");
                        ButtonManipulation(RsvpResponse);
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Sorry an error occured");
                    }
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
                UserDialogs.Instance.Loading().Dispose();
            }
        }
        
        /// <summary>
        /// Same flow as OnNotAttendCommand with status 1, except the loader is hidden before the
        /// result is checked.
        /// </summary>
        private async void OnAttendCommand()
        {
            try
            {
                if (IsConnected)
                {
                    UserDialogs.Instance.ShowLoading("Saving response.");
                    // Built the same way as the Not attending answer. "Attending" lowercases to
                    // "attending", so on success the Attending button is disabled and firstColumn
                    // collapses to 0.
                    RsvpResponse = new RsvpResponse();
                    RsvpResponse.AttendanceStatus = (int)AttendanceStatus.Attending;
                    RsvpResponse.AttendanceStatusText = "Attending";
                    RsvpResponse.EventId = Event.Id.ToString();

                    var isSuccessful = await _dataService.SaveRsvp(RsvpResponse);
                    UserDialogs.Instance.HideLoading();
                    if (isSuccessful == true)
                    {
                        UserDialogs.Instance.Toast("Successful");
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
                Crashes.TrackError(er);
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                UserDialogs.Instance.Loading().Dispose();
            }
        }

        /// <summary>
        /// Only shows a toast; no RSVP is read or saved.
        /// </summary>
        private async void OnRsvpClicked()
        {
            UserDialogs.Instance.Toast("Pending");
        }

        /// <summary>
        /// Maps the status text, case-insensitively, to button states and column widths. A null
        /// response, null or whitespace text, "awaitingresponse" and any unrecognised text all
        /// enable both buttons and give both columns one star each. For instance, the empty
        /// RsvpResponse that GetEventAttendanceStatus returns on an API error lands in the first
        /// branch. Only "attending" and "notattending" disable a button and collapse a column.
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
                switch (response.AttendanceStatusText.ToLower())
                {
                    case "attending":
                        EnableAttendingButton = false;
                        EnableNotAttendingButton = true;
                        SecondColumn = new GridLength(1, GridUnitType.Star);
                        // The int converts implicitly to an absolute GridLength of 0, which gives
                        // the column zero width.
                        firstColumn = 0;
                        break;
                    case "notattending":
                        EnableAttendingButton = true;
                        EnableNotAttendingButton = false;
                        SecondColumn = 0;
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

        /// <summary>
        /// A second rating is blocked only through Rated, which OnNavigatingTo resets to false.
        /// Otherwise the method navigates to RatingPage on the main thread with the current Event
        /// under the "event" key and tracks any navigation exception.
        /// </summary>
        private void OnRateCommand()
        {
            if (Rated == true)
            {
                UserDialogs.Instance.Alert("You have already rated the event");
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    INavigationParameters navparams = new NavigationParameters();
                    navparams.Add("event", Event);
                    await _navigationService.NavigateAsync("RatingPage", navparams);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });

        }
               
        /// <summary>
        /// Runs before the page appears; nothing is loaded unless the parameters carry an "item"
        /// key, and that key may hold null.
        /// </summary>
        public async void OnNavigatingTo(INavigationParameters parameters)
        {
            Rated = false;
            if (parameters.ContainsKey("item"))
            {
                Event = (Event)parameters["item"];
                // eventId and featured are cast to string, so a non-string value in either key
                // throws InvalidCastException.
                var eventId = (string)parameters["eventId"];                
                var featured = (string)parameters["featured"];

                // A null item with a featured value leads to a lookup in the full list that
                // compares Id.ToString() with eventId. Event stays null if no event matches.
                if (Event == null && featured != null)
                {

                    var events = _dataService.GetFullList();
                    // GetAndFetchLatest can emit twice, once from the cache and once from the
                    // server; the page waits for the last list before it reads Event.
                    Event = (await events).FirstOrDefault(e => e.Id.ToString() == eventId);
                }

                // Event is dereferenced from here on, so either the item or the lookup above must
                // have supplied it.
                Title = Event.Name;

                // Can return null or an empty response; ButtonManipulation treats both as no
                // answer yet and enables both buttons.
                RsvpResponse = await _dataService.GetEventAttendanceStatus(Event.Id);

                ButtonManipulation(RsvpResponse);

                ImageUrl = _dataService.GetFileUrl(Event.EventImageId);
            }
        }
    }
}
