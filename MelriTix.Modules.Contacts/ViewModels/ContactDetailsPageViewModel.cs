/*
 * Shows one contact passed in by navigation and turns its fields into actions: dialing the cell,
 * office or landline number, opening a mail draft, opening WhatsApp, or going to a chat page.
 * OnNavigatingTo must run before any command fires, because every handler reads Contact without a
 * null check. The module configuration resolved in the constructor supplies the field visibility
 * copied onto each contact. An optional isFromUser parameter switches the page into a mode that
 * also exposes the contact's location.
 */
using System;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using Prism.Unity;
using MelriTix.Core.Extensions;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Options;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelriTix.Modules.Contacts.ViewModels
{
    public class ContactDetailsPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private DelegateCommand _whatsAppCommand;

        private DelegateCommand _openChatCommand;

        private DelegateCommand _callCommand;

        private DelegateCommand _telephoneCallCommand;

        private DelegateCommand _officeCallCommand;

        private DelegateCommand _emailCommand;


        /// <summary>
        /// Set only in OnNavigatingTo; each command handler dereferences it directly.
        /// </summary>
        private Contact _contact;

        /// <summary>
        /// Becomes true when the navigation parameters hold an "isFromUser" key, whatever its
        /// value; nothing in this class sets it back to false.
        /// </summary>
        private bool _isFromUser;

        private string _userLocation;

        public DelegateCommand WhatsAppCommand
        {
            get => _whatsAppCommand;
            set
            {
                // Each setter here returns early on an unchanged value, so bindings are not
                // notified for a no-op assignment.
                if (Equals(_whatsAppCommand, value)) return;
                _whatsAppCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand OpenChatCommand
        {
            get => _openChatCommand;
            set
            {
                if (Equals(_openChatCommand, value)) return;
                _openChatCommand = value;
                OnPropertyChanged();
            }
        }
        public DelegateCommand CallCommand
        {
            get => _callCommand;
            set
            {
                if (Equals(_callCommand, value)) return;
                _callCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand TelephoneCallCommand
        {
            get => _telephoneCallCommand;
            set
            {
                if (Equals(_telephoneCallCommand, value)) return;
                _telephoneCallCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand OfficeCallCommand
        {
            get => _officeCallCommand;
            set
            {
                if (Equals(_officeCallCommand, value)) return;
                _officeCallCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand EmailCommand
        {
            get => _emailCommand;
            set
            {
                if (Equals(_emailCommand, value)) return;
                _emailCommand = value;
                OnPropertyChanged();
            }
        }

        public Contact Contact
        {
            get => _contact;
            set
            {
                if (Equals(_contact, value)) return;
                _contact = value;
                OnPropertyChanged();
            }
        }
        public IContactModuleConfiguration Configuration { get; }

        public bool IsFromUser
        {
            get => _isFromUser;
            set
            {
                if (_isFromUser == value) return;
                _isFromUser = value;
                OnPropertyChanged();
            }
        }

        public string UserLocation
        {
            get => _userLocation;
            set
            {
                if (string.Equals(_userLocation, value, StringComparison.Ordinal)) return;
                _userLocation = value;
                OnPropertyChanged();
            }
        }
        public ContactDetailsPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            // Resolved once at construction; OnNavigatingTo reads its FieldsVisibility for every
            // contact shown.
            Configuration = unityContainer.Resolve<IContactModuleConfiguration>();
            CallCommand = new DelegateCommand(OnCallCommand);
            TelephoneCallCommand = new DelegateCommand(OnTelephoneCallCommand);
            OfficeCallCommand = new DelegateCommand(OnOfficeCallCommand);
            EmailCommand = new DelegateCommand(OnEmailCommand);
            OpenChatCommand = new DelegateCommand(OnOpenChatCommand);
            WhatsAppCommand = new DelegateCommand(OnWhatsAppCommand);
        }

        private void OnWhatsAppCommand()
        {
            try
            {
                // Strips parentheses, spaces and hyphens but keeps any plus sign, so "+27 (82)
                // 555-1234" becomes "+27825551234".
                string digitsOnly = Contact.WhatsApp.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
                // Matches "+27" anywhere in the raw value, not only at its start.
                if (Contact.WhatsApp.ToLower().Contains("+27"))
                {
                    Device.OpenUri(new Uri($"whatsapp://send?phone=" + digitsOnly));
                }
                else
                {
                    // Treats the number as local with one leading digit to drop: "(082) 555-1234"
                    // becomes "0825551234", loses the 0 and is sent as "+27825551234". An empty
                    // value throws here and reaches the catch below.
                    var withoutFirstDigit = digitsOnly.Remove(0, 1);
                    Device.OpenUri(new Uri($"whatsapp://send?phone=+27" + withoutFirstDigit));
                }
                
            }
            catch (Exception)
            {
                // A null WhatsApp value, an empty number or a URI that cannot be built all end in
                // this alert.
                UserDialogs.Instance.Alert("An error occured trying open WhatsApp");
            }
        }

        private void OnCallCommand()
        {
            // The dialer call is wrapped by the TrySafe extension on the number; the office and
            // landline handlers below follow the same pattern.
            Contact.CellPhoneNumber.TrySafe(x => { PhoneDialer.Open(x); });
        }

        private void OnOfficeCallCommand()
        {
            Contact.OfficeNumber.TrySafe(x => { PhoneDialer.Open(x); });
        }

        private void OnTelephoneCallCommand()
        {
            Contact.TelephoneNumber.TrySafe(x => { PhoneDialer.Open(x); });
        }

        public void OnEmailCommand()
        {
            Contact.Email.TrySafe(x =>
                {
                    Device.OpenUri(new Uri($"mailto:{x}"));
            });
        }

        private async void OnOpenChatCommand()
        {
            // Only null is rejected; an empty number still navigates to the chat page.
            if (Contact.CellPhoneNumber == null)
            {
                UserDialogs.Instance.Alert("This attendee does not seem to have a reachable cellphone number", "Not Reachable", "Ok");
                return;
            }

            // The whole contact travels under the "item" key, the same key this page reads on
            // arrival.
            await _navigationService.NavigateAsync("ConversationDetailsPage", new NavigationParameters() { { "item", Contact } });
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // The caller must pass a Contact under "item"; the next line dereferences it.
            var contact = (Contact)parameters["item"];

            // Writes the module's visibility settings onto the contact object before it is bound.
            contact.FieldsVisibility = Configuration.FieldsVisibility;

            Contact = contact;
            // Falls back to "Details" when the contact has no title.
            Title = Contact.Title ?? "Details";

            // Only the key's presence is checked, not its value.
            if (parameters.ContainsKey("isFromUser"))
            {
                IsFromUser = true;
                UserLocation = Contact.Location;
            }
        }
    }
}
