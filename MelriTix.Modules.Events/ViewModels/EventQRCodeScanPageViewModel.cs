/*
 * Runs a QR-code check-in or check-out as soon as the page is navigated to. It needs a connection
 * and scans through the platform IQrScanningService. From a code containing "locationid", it takes
 * the location id after the last '=' and sends it to IEventsService.CheckInOrOut, which it
 * resolves from the Unity container at construction. The success message depends on whether the
 * code mentions "checkin". An unrecognised code, no connection or any exception sends the user
 * back to the previous page with an alert.
 */
using Acr.UserDialogs;
using Prism.Navigation;
using MelriTix.Core.Extensions;
using MelriTix.Core.Interfaces;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Unity;

namespace MelriTix.Modules.Events.ViewModels
{
    public class EventQRCodeScanPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private IEventsService _eventService { get; set; }
        private IUnityContainer _unityContainer { get; set; }

        public EventQRCodeScanPageViewModel(INavigationService navigationService, IUnityContainer unityContainer)
            : base(navigationService)
        {
            _unityContainer = unityContainer;
            _eventService = _unityContainer.Resolve<IEventsService>();
        }

        /// <summary>
        /// As async void, nothing awaits this method, so the surrounding try/catch is where
        /// scanner, parsing and service failures all end up.
        /// </summary>
        public async void OnNavigatingTo(INavigationParameters parameters)
        {
            try
            {
                // The page is shown only after OnNavigatingTo returns; yielding first puts it on
                // the stack, so going back below returns to the previous page.
                await Task.Yield();
                if (IsConnected)
                {
                    var scanner = DependencyService.Get<IQrScanningService>();
                    var result = await scanner.ScanAsync("Please Wait", "Scan the QR Code");
                    if (!string.IsNullOrEmpty(result) && result.ToLower().Contains("locationid"))
                    {
                        // For a code ending in "locationid=42", the text after the last '=' is
                        // "42" and parses to 42. With no '=' at all, LastIndexOf gives -1, so the
                        // whole string is taken, long.Parse throws and the catch below handles it.
                        string locationId = result.Substring(result.LastIndexOf("=") + 1);

                        var visit = new VisitItem()
                        {
                            VisitTrackingLocationId = long.Parse(locationId)
                        };

                        var remoteResult = await _eventService.CheckInOrOut(visit);

                        if (remoteResult)
                        {
                            // The match is case-insensitive, and any code without "checkin" in it
                            // is reported as a check-out.
                            if (result.ToLower().Contains("checkin"))
                            {
                                UserDialogs.Instance.Alert("You have successfully Checked In");
                            }
                            else
                            {
                                UserDialogs.Instance.Alert("You have successfully Checked Out");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.Alert("An error occured trying to process the request");
                        }
                    }
                    else
                    {
                        await _navigationService.GoBackAsync();
                        UserDialogs.Instance.Alert("Unrecognised QR Code");
                    }
                }
                else
                {
                    await _navigationService.GoBackAsync();
                    UserDialogs.Instance.Alert("Please connect to the internet and try again");
                }
            }
            catch (Exception ex)
            {
                await _navigationService.GoBackAsync();
                UserDialogs.Instance.Alert("An error occured trying to process your request");
                ex.Print();
            }
        }
    }
}
