/*
 * Backs the attendee connect page, which lists the user's connections and connects to other
 * attendees by QR code. Connections load from the contacts service when the page is navigated to
 * and again on pull-to-refresh. Tapping a person copies their UserModel into a Contact and
 * navigates to the details page. Scanning reads the code shown on another device's
 * AttendeeConnectPage, connects through the service and appends the returned user. The command
 * handlers are async void, so callers do not wait for them, and ListItems is replaced with a new
 * collection rather than edited in place.
 */
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Extensions;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Models;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Contacts.ViewModels
{
    public class AttendeeConnectPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                // The equality guard means PropertyChanged fires only on a real change, so setting
                // the same value twice does not restart the refresh indicator binding.
                if (isRefreshing == value)
                    return;
                isRefreshing = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand refreshCommand;
        public DelegateCommand RefreshCommand
        {
            get { return refreshCommand; }
            set
            {
                if (Equals(refreshCommand, value))
                    return;
                refreshCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<MelriTix.Core.Models.UserModel> personCommand;
        public DelegateCommand<UserModel> PersonCommand
        {
            get { return personCommand; }
            set
            {
                if (Equals(personCommand, value))
                    return;
                personCommand = value;
                OnPropertyChanged();
            }
        }

        private IContactsService contactsService;
        private IContactsService _contactsService
        {
            get { return contactsService; }
            set
            {
                if (Equals(contactsService, value))
                    return;
                contactsService = value;
                OnPropertyChanged();
            }
        }

        private IUnityContainer unityContainer;
        private IUnityContainer _unityContainer
        {
            get { return unityContainer; }
            set
            {
                if (Equals(unityContainer, value))
                    return;
                unityContainer = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand scanQRCodeCommand;
        public DelegateCommand ScanQRCodeCommand
        {
            get { return scanQRCodeCommand; }
            set
            {
                if (Equals(scanQRCodeCommand, value))
                    return;
                scanQRCodeCommand = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<UserModel> listItems;
        public ObservableRangeCollection<UserModel> ListItems
        {
            get { return listItems; }
            set
            {
                if (Equals(listItems, value))
                    return;
                listItems = value;
                OnPropertyChanged();
            }
        }

        public AttendeeConnectPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {            
            _unityContainer = unityContainer;
            // The service comes from the injected container rather than a constructor parameter,
            // so IContactsService must be registered before this view model is built.
            _contactsService = _unityContainer.Resolve<IContactsService>();

            ScanQRCodeCommand = new DelegateCommand(OnScanQRCodeCommand);
            PersonCommand = new DelegateCommand<UserModel>(OnPersonCommand);
            RefreshCommand = new DelegateCommand(OnRefreshCommand);
        }

        private async void OnRefreshCommand()
        {
            // IsRefreshing drives the pull-to-refresh indicator; it is reset even if GetConnections
            // throws, and a failed load keeps the connections shown.
            IsRefreshing = true;
            try
            {
                var latestConnections = await _contactsService.GetConnections();
                // Assigning a new collection raises a single ListItems change for the bound list
                // instead of one notification per item.
                ListItems = new ObservableRangeCollection<UserModel>(latestConnections);
            }
            catch (Exception ex)
            {
                ex.Print();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private async void OnPersonCommand(UserModel userInfo)
        {
            // MobileNumber fills both CellPhoneNumber and WhatsApp. The details page must read the
            // same "isFromUser" and "item" keys used here.
            var navparams = new NavigationParameters();
            Models.Contact contact = new Models.Contact()
            {
                CellPhoneNumber = userInfo.MobileNumber,
                Title = userInfo.Occupation,
                Firstname = userInfo.Firstname,
                Lastname = userInfo.Lastname,
                Email = userInfo.Email,
                WhatsApp = userInfo.MobileNumber,
                PictureUrl = userInfo.ImageUrl,
                Location = userInfo.Location
            };
            navparams.Add("isFromUser", true);
            navparams.Add("item", contact);
            await _navigationService.NavigateAsync("ContactDetailsPage", navparams);
        }

        private async void OnScanQRCodeCommand()
        {
            try
            {
                // When offline, the scanner is never opened and only the alert is shown.
                if (IsConnected)
                {
                    IQrScanningService scanner = DependencyService.Get<IQrScanningService>();
                    var result = await scanner.ScanAsync("Please Wait", "Scan the QR Code");

                    // Only payloads containing the connect marker are accepted. For a code ending
                    // in "UserId=42", the text after the last '=' is "42" and parses to 42. A
                    // non-numeric id makes long.Parse throw, and the catch below shows the generic
                    // error alert.
                    if (!string.IsNullOrWhiteSpace(result) && result.Contains("Contacts?action=Connect"))
                    {
                        var scannedUserId = result.Substring(result.LastIndexOf("=") + 1);
                        var connectResult = await _contactsService.ConnectToCollegue(long.Parse(scannedUserId));

                        // A null result from ConnectToCollegue is treated as a failed connection
                        // and is reported without changing the list.
                        if (connectResult != null)
                        {
                            ListItems.Add(connectResult);
                            // After the user is appended, the list is copied into a new
                            // collection. The setter's reference check then passes, and the
                            // binding is told that ListItems was replaced.
                            ListItems = new ObservableRangeCollection<UserModel>(ListItems);
                            Acr.UserDialogs.UserDialogs.Instance.Alert($"You have successfully connected to {connectResult.FullName}. Please ask them to refresh their connections list");
                        }
                        else
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Alert($"An error occured trying to connect, please check your connectivity and try again");
                        }
                    }
                    else
                    {
                        await Task.Delay(1000);
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Unrecognised QR Code");
                    }
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert($"Please connect to the internet and try again");
                }
            }
            catch (Exception ex)
            {
                // Catches scanner failures, id parse errors and service exceptions alike. The user
                // sees a generic alert and the list stays as it was.
                Acr.UserDialogs.UserDialogs.Instance.Alert($"An error occured trying to connect, please try again");
                ex.Print();
            }
        }

        /// <summary>
        /// Prism calls this on each navigation to the page, so the connections are reloaded every
        /// time. Navigation does not wait for the load to finish.
        /// </summary>
        public async void OnNavigatingTo(INavigationParameters parameters)
        {
            var latestConnections = await _contactsService.GetConnections();
            ListItems = new ObservableRangeCollection<UserModel>(latestConnections);
        }
    }
}
