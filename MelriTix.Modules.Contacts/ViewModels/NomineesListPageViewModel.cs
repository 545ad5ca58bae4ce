/*
 * Shows the contacts whose ContactFlags equals 2 as a nominee list, with a header caption, a badge
 * image and an empty-list placeholder. Unlike the other list pages it derives straight from
 * PrismBaseViewModel and keeps its own ListItems and IsLoading. Navigation loads the service's
 * full list, filters it and sorts it by FullName. Pull-to-refresh fetches the current list and
 * filters it the same way but keeps the service's order. It leaves the shown items in place when
 * the result is empty or the call throws.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Contacts.Services;
using Xamarin.Essentials;
using MelriTix.Core.Data;
using System.Reactive;
using System.Reactive.Linq;
using MelriTix.Core.Extensions;

namespace MelriTix.Modules.Contacts.ViewModels
{
    public class NomineesListPageViewModel : PrismBaseViewModel
    {
        private readonly IContactsService _service;

        /// <summary>
        /// Default caption and badge file name; both are bindable properties and can be replaced.
        /// </summary>
        private string _nomineeHeaderCaption = "Our Pelrivik 2019 Nominiees";

        private string _nomineeBadge = "mirirex_icon.png";

        private DelegateCommand _pullingCurrentCommand;

        private bool _isRefreshing;

        private ObservableRangeCollection<Contact> _listItems;

        private string _placeHolderText;

        private bool _isLoading;

        public string NomineeHeaderCaption
        {
            get => _nomineeHeaderCaption;
            set
            {
                if (string.Equals(_nomineeHeaderCaption, value, StringComparison.Ordinal)) return;
                _nomineeHeaderCaption = value;
                OnPropertyChanged();
            }
        }

        public string NomineeBadge
        {
            get => _nomineeBadge;
            set
            {
                if (string.Equals(_nomineeBadge, value, StringComparison.Ordinal)) return;
                _nomineeBadge = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand PullingCurrentCommand
        {
            get => _pullingCurrentCommand;
            set
            {
                if (Equals(_pullingCurrentCommand, value)) return;
                _pullingCurrentCommand = value;
                OnPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value) return;
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced as a whole rather than edited in place, so the equality check compares
        /// collection instances.
        /// </summary>
        public ObservableRangeCollection<Contact> ListItems { get => _listItems;
            set
            {
                if (Equals(_listItems, value)) return;
                _listItems = value;
                OnPropertyChanged();
            }
        } 

        public string PlaceHolderText
        {
            get => _placeHolderText;
            set
            {
                if (string.Equals(_placeHolderText, value, StringComparison.Ordinal)) return;
                _placeHolderText = value;
                OnPropertyChanged();
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public NomineesListPageViewModel(
            IContactModuleConfiguration options,
            IContactsService service,
            INavigationService navigationService) : base(navigationService)
        {
            _service = service;

            // Fixed in the constructor; nothing else in this class changes it.
            PlaceHolderText = "No Nominees found";

            Title = "Nominees";

            PullingCurrentCommand = new DelegateCommand(OnPullingCurrentCommand);
        }


        private async void OnPullingCurrentCommand()
        {
            IsRefreshing = true;
            try
            {
                // Same service call as the contacts page refresh; nominees are picked from its
                // result by the filter below.
                var nominees = await _service.GetCurrentContactListAsync(1);

                // An empty result keeps the current nominees shown.
                if (nominees.Count() > 0)
                {
                    // Not sorted, so a refresh can change the order set on navigation.
                    ListItems = new ObservableRangeCollection<Contact>(nominees.Where(c => c.ContactFlags == 2));
                }
            }
            catch (Exception ex)
            {
                // A failed refresh keeps the current nominees.
                ex.Print();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Cleared only inside the subscription, so it stays raised until the full list first
            // emits.
            IsLoading = true;

            // Each emission replaces the whole list rather than adding to it.
            _service.GetFullList().Subscribe(contacts =>
            {
                IsLoading = false;

                // Populate
                ListItems = new ObservableRangeCollection<Contact>(contacts.Where(n => n.ContactFlags == 2).OrderBy(n => n.FullName));
            });
        }
    }
}
