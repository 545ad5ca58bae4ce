/*
 * Drives the weather forecast page: it checks connectivity and an optional event date window, then
 * asks WeatherService for 12-hour and 5-day forecasts through the Akavache local cache and exposes
 * the results as bindable collections. Navigation to the page and the refresh command both run the
 * same load routine, OnNavigatingTo. Results arrive on Rx subscriptions after that routine
 * returns. Each result, null or error closes one shared loading dialog and updates the placeholder
 * or the last-updated text. The 5-day result is split into Today, the earliest day, and
 * DailyForecasts, the rest.
 */
using System;
using System.Linq;
using Akavache;
using Acr.UserDialogs;
using MvvmHelpers;
using Plugin.Connectivity;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Weather.Models;
using MelriTix.Modules.Weather.Options;
using MelriTix.Modules.Weather.Services;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Weather.ViewModels
{
    public class WeatherForecastPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private string _weatherPlaceholder;
        private string _lastUpdated;
        private string _cityName;
        private ObservableRangeCollection<HourlyForecastModel> _twelveHourForecast;
        private string _title;
        private WeatherRootObject _weatherRoot;
        private bool _showLoader;
        private DailyForecast _today;
        private ObservableRangeCollection<DailyForecast> _dailyForecasts;
        private WeatherService _weatherService;
        private IWeatherModuleConfiguration _options;
        private IUnityContainer _container;
        private DelegateCommand _refreshCommand;
        private bool _isRefreshing;

        /// <summary>
        /// Starts as the loading text and is replaced by the not-yet-available text or the
        /// no-results text when loading stops short.
        /// </summary>
        public string WeatherPlaceholder
        {
            get => _weatherPlaceholder;
            set
            {
                // Ordinal comparison skips PropertyChanged when the text is unchanged; the other
                // setters follow the same rule with Equals.
                if (string.Equals(_weatherPlaceholder, value, StringComparison.Ordinal))
                    return;

                _weatherPlaceholder = value;
                OnPropertyChanged();
            }
        }

        public string LastUpdated
        {
            get => _lastUpdated;
            set
            {
                if (string.Equals(_lastUpdated, value, StringComparison.Ordinal))
                    return;

                _lastUpdated = value;
                OnPropertyChanged();
            }
        }

        public string CityName
        {
            get => _cityName;
            set
            {
                if (string.Equals(_cityName, value, StringComparison.Ordinal))
                    return;

                _cityName = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<HourlyForecastModel> TwelveHourForecast
        {
            get => _twelveHourForecast;
            set
            {
                if (Equals(_twelveHourForecast, value))
                    return;

                _twelveHourForecast = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                OnPropertyChanged();
            }
        }

        public WeatherRootObject WeatherRoot
        {
            get => _weatherRoot;
            set
            {
                if (Equals(_weatherRoot, value))
                    return;

                _weatherRoot = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only this class sets it; during a load it is set true and then false again right away,
        /// and reset on success.
        /// </summary>
        public bool ShowLoader
        {
            get => _showLoader;
            private set
            {
                if (_showLoader == value)
                    return;

                _showLoader = value;
                OnPropertyChanged();
            }
        }

        public DailyForecast Today
        {
            get => _today;
            set
            {
                if (Equals(_today, value))
                    return;

                _today = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<DailyForecast> DailyForecasts
        {
            get => _dailyForecasts;
            set
            {
                if (Equals(_dailyForecasts, value))
                    return;

                _dailyForecasts = value;
                OnPropertyChanged();
            }
        }

        private WeatherService _dataService
        {
            get => _weatherService;
            set
            {
                if (Equals(_weatherService, value))
                    return;

                _weatherService = value;
                OnPropertyChanged();
            }
        }

        private IWeatherModuleConfiguration Options
        {
            get => _options;
            set
            {
                if (Equals(_options, value))
                    return;

                _options = value;
                OnPropertyChanged();
            }
        }

        private IUnityContainer _unityContainer
        {
            get => _container;
            set
            {
                if (Equals(_container, value))
                    return;

                _container = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value))
                    return;

                _refreshCommand = value;
                OnPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if(_isRefreshing == value)
                    return;

                _isRefreshing = value;
                OnPropertyChanged();
            }
        }
    
        /// <summary>
        /// options.WeatherForecastPage must be non-null because its Title is read first. With no
        /// stored update time, LastUpdated shows Unknown.
        /// </summary>
        public WeatherForecastPageViewModel(IWeatherModuleConfiguration options, IUnityContainer unityContainer, INavigationService navigationService) : base(navigationService)
        {
            Title = options.WeatherForecastPage.Title;
            _unityContainer = unityContainer;
            _dataService = new WeatherService();
            Options = options;
            CityName = options.CityName;
            LastUpdated = string.IsNullOrWhiteSpace(WeatherSheshaSettings.LastUpdated) ? "Unknown": WeatherSheshaSettings.LastUpdated;
            WeatherPlaceholder = options.LoadingWeatherPlaceholder;

            RefreshCommand = new DelegateCommand(OnRefreshCommand);
        }

        private void RequestWeatherData()
        {
            // Reuses the navigation handler, which never reads its parameters, so null is passed.
            OnNavigatingTo(null);
        }

        private void OnRefreshCommand()
        {
            // OnNavigatingTo is async void with no await of its own, so it returns once both cache
            // subscriptions are made. IsRefreshing drops back to false before fetched data
            // arrives.
            IsRefreshing = true;
            RequestWeatherData();
            IsRefreshing = false;
        }

        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            // When offline, only an alert is shown; nothing is fetched and bound data keeps its
            // previous values.
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The alert is queued so the dialog is shown from the UI thread.
                Device.BeginInvokeOnMainThread(async () => { UserDialogs.Instance.Alert("Connect to wifi or switch on mobile data for the app on device settings.", "No Internet connection"); });
            }
            else
            {
                try
                {
                    // Outside the configured event window no request is made, and the page shows a
                    // fixed message instead.
                    if (!ShowWeatherInfo())
                    {
                        WeatherPlaceholder = "The weather information is not yet available";
                        return;
                    }
                    // With force true both staleness checks always return true, so every load
                    // calls the service whatever CachingDurationInMinutes says. GetAndFetchLatest
                    // can still emit a cached value first, so each subscriber may run twice.
                    var force = true;
                    ShowLoader = true;
                    // One dialog serves both fetches, and each success, null or error path
                    // disposes it, so it closes at the first result that arrives.
                    var loader = UserDialogs.Instance.Loading("Loading weather info", null, null, true);
                    ShowLoader = false;
                    var cache = BlobCache.LocalMachine;
                    // A fetch that throws (no network, a body that does not parse) ends its
                    // subscription here, outside the catch below: it is shown as no results.
                    Action<Exception> onFetchError = ex =>
                    {
                        WeatherPlaceholder = Options.NoWeatherResultsPlaceholder;
                        loader.Dispose();
                        // Reports the exception to App Center as a handled error.
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    };

                    // Each fetch has its own cache key; a renamed key no longer finds entries
                    // stored under the old one.
                    cache.GetAndFetchLatest("Get12HourAccuWeatherInfo", () => _dataService.Get12hourAccuWeatherInfo(Options.Url, Options.Apikey, Options.CityCode), offset =>
                    {
                        // The predicate receives when the entry was cached. With
                        // CachingDurationInMinutes at 30, an entry 45 minutes old gives 45 > 30
                        // and asks for a refetch, while one 10 minutes old does not, though force
                        // overrides both.
                        var elapsed = DateTimeOffset.Now - offset;
                        return force || (elapsed > new TimeSpan(0, Options.CachingDurationInMinutes, 0));

                    }).Subscribe(twelveHourweatherInfo =>
                    {
                        // Null comes back when the service got a non-success status, so the
                        // no-results text is shown.
                        if (twelveHourweatherInfo != null)
                        {
                            // A fresh collection replaces the bound one, and ReplaceRange then
                            // fills it with a single change notification.
                            TwelveHourForecast = new ObservableRangeCollection<HourlyForecastModel>();
                            TwelveHourForecast.ReplaceRange(twelveHourweatherInfo);
                            // Reads the time the service stored, so a cached result also shows
                            // when data was last fetched.
                            LastUpdated = WeatherSheshaSettings.LastUpdated;
                            ShowLoader = false;
                            loader.Dispose();
                        }
                        else
                        {
                            WeatherPlaceholder = Options.NoWeatherResultsPlaceholder;
                            loader.Dispose();
                        }
                    }, onFetchError);


                    cache.GetAndFetchLatest("Get5DaysAccuWeatherInfo", () => _dataService.Get5DayAccuWeatherInfo(Options.Url, Options.Apikey, Options.CityCode), offset =>
                    {
                        var elapsed = DateTimeOffset.Now - offset;
                        return force || (elapsed > new TimeSpan(0, Options.CachingDurationInMinutes, 0));

                    }).Subscribe(weatherInfo =>
                    {
                        if (weatherInfo != null)
                        {
                            WeatherRoot = weatherInfo;
                            // The earliest date becomes Today and is removed in place from the
                            // deserialized list, so WeatherRoot.DailyForecasts also loses it; five
                            // days give Today plus four. An empty list gives a null Today and
                            // removes nothing.
                            Today = weatherInfo.DailyForecasts.OrderBy(r => r.Date).FirstOrDefault();
                            weatherInfo.DailyForecasts.Remove(Today);

                            DailyForecasts = new ObservableRangeCollection<DailyForecast>();
                            DailyForecasts.ReplaceRange(weatherInfo.DailyForecasts);
                            LastUpdated = WeatherSheshaSettings.LastUpdated;
                            ShowLoader = false;
                            loader.Dispose();
                        }
                        else
                        {
                            WeatherPlaceholder = Options.NoWeatherResultsPlaceholder;
                            loader.Dispose();
                        }
                    }, onFetchError);
                }
                catch(Exception ex)
                {
                    UserDialogs.Instance.Alert("An error occured trying to collect weather information", "Ooops Error");
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            }
        }

        /// <summary>
        /// Unset dates are DateTime.MinValue, and comparisons use whole days, inclusive. If both
        /// dates are unset, weather shows; an end before today hides it; a start on or before today
        /// with no end shows it; otherwise today must lie between start and end. For example, an
        /// unset start with an end of tomorrow passes the last test, while a start two days ahead
        /// fails every test.
        /// </summary>
        private bool ShowWeatherInfo()
        {
            if (Options.EventStartDate.Date == DateTime.MinValue && Options.EventEndDate.Date == DateTime.MinValue)
            {
                return true;
            }
            else if (Options.EventEndDate.Date < DateTime.Now.Date && (Options.EventEndDate.Date != DateTime.MinValue))
            {
                return false;
            }
            else if (Options.EventStartDate.Date <= DateTime.Now.Date && (Options.EventStartDate.Date != DateTime.MinValue) && Options.EventEndDate.Date == DateTime.MinValue)
            {
                return true;
            }
            else if (Options.EventStartDate.Date <= DateTime.Now.Date && DateTime.Now.Date <= Options.EventEndDate.Date)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
