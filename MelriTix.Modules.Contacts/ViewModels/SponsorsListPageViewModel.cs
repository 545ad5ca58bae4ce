/*
 * Lists contacts in one of two modes chosen by the navigation parameters: sponsors or break-away
 * sessions. OnNavigatingTo subscribes to the full contact list from the injected service, keeps
 * only the contacts whose ContactFlags match the mode, and stores them in Sponsors. Tapping an
 * item runs NavigateCommand, which opens SponsorDetailPage with the contact under the "Sponsor"
 * key, but only in sponsor mode. The IDataService members forward unchanged to the same service
 * for the base list picker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Data;
using MelriTix.Core.ViewModels;
using Unity;
using MelriTix.Modules.Contacts.Services;
using MelriTix.Modules.Contacts.Models;
using Xamarin.Forms;
using System.Reactive.Linq;
using Microsoft.AppCenter.Crashes;
using MelriTix.Modules.Contacts.Options;

namespace MelriTix.Modules.Contacts.ViewModels
{
    public class SponsorsListPageViewModel : ListItemPickerViewModel<Contact>, IDataService<Contact>
    {
        /// <summary>
        /// True means sponsors are shown and tapping an item opens the sponsor
        /// detail page; false means sessions, whose items do not navigate.
        /// </summary>
        private bool _isSponsors;
        public bool IsSponsors
        {
            get => _isSponsors;
            set
            {
                if (_isSponsors == value)
                    return;

                _isSponsors = value;
                OnPropertyChanged();
            }
        }

        public IContactModuleConfiguration Configuration { get; }

        private Contact _sponsor;
        public Contact Sponsor
        {
            get => _sponsor;
            set
            {
                if (System.Object.Equals(_sponsor, value))
                    return;

                _sponsor = value;
                OnPropertyChanged();
            }
        }

        private IEnumerable<Contact> _sponsors;
        public IEnumerable<Contact> Sponsors
        {
            get => _sponsors;
            set
            {
                if (System.Object.Equals(_sponsors, value))
                    return;

                _sponsors = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<Contact> _navigateCommand;
        public DelegateCommand<Contact> NavigateCommand
        {
            get => _navigateCommand;
            set
            {
                if (System.Object.Equals(_navigateCommand, value))
                    return;

                _navigateCommand = value;
                OnPropertyChanged();
            }
        }

        private string _sponsorBanerImage = "salesHomeBanner.png";
        public string SponsorBanerImage
        {
            get => _sponsorBanerImage;
            set
            {
                if (string.Equals(_sponsorBanerImage, value, StringComparison.Ordinal))
                    return;

                _sponsorBanerImage = value;
                OnPropertyChanged();
            }
        }

        private readonly IDataService<Contact> _service;


        #region Constructor
        public SponsorsListPageViewModel(IContactModuleConfiguration options,
            IContactsService contactService,
            INavigationService navigationService,
            IUnityContainer unityContainer)
            : base(options.ContactList, navigationService)
        {
            // NavigateCommand passes the tapped Contact straight to OnSelectedItemAsync.
            NavigateCommand = new DelegateCommand<Contact>(OnSelectedItemAsync);
            Configuration = unityContainer.Resolve<IContactModuleConfiguration>();
            // Starts with an empty list so that bindings have a non-null collection before the
            // service emits for the first time.
            Sponsors = new List<Contact>();
            // The contacts service is held as IDataService<Contact>, and every data call in this
            // class goes through it.
            _service = contactService;
        }
        #endregion

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Only the presence of the "session" key matters here; its value is never read.
            if (parameters.ContainsKey("session"))
            {
                // OnSelectedItemAsync checks IsSponsors to decide whether a tap navigates, so in
                // session mode taps do nothing.
                IsSponsors = false;
                Title = "Break-away Sessions";
                // Each visit to the page adds another subscription, and each emission replaces
                // Sponsors with a freshly filtered list.
                _service.GetFullList()
                    .Subscribe(contacts =>
                    {
                        IsBusy = true;
                        // Sessions are the contacts whose ContactFlags is exactly 4; a contact
                        // with flags 5 matches neither this filter nor the sponsor filter.
                        Sponsors = contacts.Where(c => c.ContactFlags == 4).ToList();
                        IsBusy = false;

                    });
            }
            else
            {
                Title = "Sponsors";
                IsSponsors = true;
                _service.GetFullList()
                    .Subscribe(contacts =>
                    {
                        IsBusy = true;
                        // Sponsors are the contacts whose ContactFlags is exactly 1.
                        Sponsors = contacts.Where(c => c.ContactFlags == 1).ToList();
                        IsBusy = false;
                    });
            }

        }


        /// <summary>
        /// Because this handler is async void, the catch is what stops a failed navigation from
        /// escaping, and the error is reported to App Center.
        /// </summary>
        private async void OnSelectedItemAsync(Contact item)
        {
            try
            {
                if (IsSponsors)
                {
                    var navparams = new NavigationParameters();
                    // SponsorDetailPageViewModel.OnNavigatingTo reads this "Sponsor" key and casts
                    // its value to Contact.
                    navparams.Add("Sponsor", item);
                    await _navigationService.NavigateAsync("SponsorDetailPage", navparams);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// These three members satisfy IDataService&lt;Contact&gt; by forwarding each call to the
        /// contacts service.
        /// </summary>
        public IObservable<IEnumerable<Contact>> GetFullList() => _service.GetFullList();

        public IEnumerable<Contact> QueryList(IEnumerable<Contact> list, string query) => _service.QueryList(list, query);

        public IEnumerable<ItemPickerListGrouping<string, Contact>> GroupListAsync(List<Contact> items) =>
            _service.GroupListAsync(items);
    }
}
