/*
 * Shows one sponsor contact and lets the user reach it through six commands: call the office
 * number, write an email, open LinkedIn in the external browser, or open the Facebook, Twitter or
 * Google Plus address inside the app's WebViewPage. The contact arrives as the "Sponsor"
 * navigation parameter in OnNavigatingTo, which has to run before any command fires because every
 * handler reads Sponsor. Each handler passes one contact field to the TrySafe extension along with
 * a callback. An exception inside a callback shows a toast to the user, while an exception thrown
 * outside it is reported to App Center through Crashes.TrackError.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using Unity;
using MelriTix.Modules.Contacts.Models;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using MelriTix.Core.Extensions;
using MelriTix.Modules.Contacts.Options;
using Akavache;

namespace MelriTix.Modules.Contacts.ViewModels
{
    /// <summary>
    /// Implements INavigatingAware so that Prism hands the navigation parameters to OnNavigatingTo,
    /// which is where Sponsor and Title get their values.
    /// </summary>
    public class SponsorDetailPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        private List<Contact> _sponsors;
        public List<Contact> Sponsors
        {
            get => _sponsors;
            set
            {
                // Every setter in this class compares with Equals and returns early, so assigning
                // the same value again raises no PropertyChanged notification.
                if (Equals(_sponsors, value))
                    return;

                _sponsors = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _callCommand;
        public DelegateCommand CallCommand
        {
            get => _callCommand;
            set
            {
                if (Equals(_callCommand, value))
                    return;

                _callCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _emailCommand;
        public DelegateCommand EmailCommand
        {
            get => _emailCommand;
            set
            {
                if (Equals(_emailCommand, value))
                    return;

                _emailCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _twitterCommand;
        public DelegateCommand TwitterCommand
        {
            get => _twitterCommand;
            set
            {
                if (Equals(_twitterCommand, value))
                    return;

                _twitterCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _googlePlussCommand;
        public DelegateCommand GooglePlussCommand
        {
            get => _googlePlussCommand;
            set
            {
                if (Equals(_googlePlussCommand, value))
                    return;

                _googlePlussCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _linkedinCommand;
        public DelegateCommand LinkedinCommand
        {
            get => _linkedinCommand;
            set
            {
                if (Equals(_linkedinCommand, value))
                    return;

                _linkedinCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _facebookCommand;
        public DelegateCommand FacebookCommand
        {
            get => _facebookCommand;
            set
            {
                if (Equals(_facebookCommand, value))
                    return;

                _facebookCommand = value;
                OnPropertyChanged();
            }
        }

        private Contact _sponsor;
        public Contact Sponsor
        {
            get => _sponsor;
            set
            {
                if (Equals(_sponsor, value))
                    return;

                _sponsor = value;
                OnPropertyChanged();
            }
        }

        public IContactModuleConfiguration Configuration { get; }

        public SponsorDetailPageViewModel(INavigationService navigationService, IUnityContainer unityContainer)
            : base(navigationService)
        {
            // Configuration is resolved from the container rather than injected directly;
            // OnNavigatingTo copies its FieldsVisibility onto each sponsor.
            Configuration = unityContainer.Resolve<IContactModuleConfiguration>();
            // The commands are created once here, and each wraps a parameterless handler that
            // reads whatever Sponsor holds at the moment the command executes.
            CallCommand = new DelegateCommand(OnCallCommand);
            EmailCommand = new DelegateCommand(OnEmailCommand);
            TwitterCommand = new DelegateCommand(OnTwitterCommand);
            GooglePlussCommand = new DelegateCommand(OnGooglePlussCommand);
            LinkedinCommand = new DelegateCommand(OnLinkedinCommand);
            FacebookCommand = new DelegateCommand(OnFacebookCommand);
        }

        /// <summary>
        /// Opens the Facebook handle in the in-app WebViewPage, passing the page Title (the
        /// sponsor's title) as "title" and the handle as "url".
        /// </summary>
        private void OnFacebookCommand()
        {
            try
            {
                // If Sponsor is still null, this member access throws a NullReferenceException,
                // and the outer catch reports it to App Center instead of letting it crash the
                // app.
                Sponsor.FacebookHandle
                    .TrySafe(async x =>
                    {
                        try
                        {
                            var navparams = new NavigationParameters();
                            navparams.Add("title", Title);
                            navparams.Add("url", x);

                            await _navigationService.NavigateAsync("WebViewPage", navparams);
                        }
                        catch
                        {
                            // Any exception from building the parameters or from navigating ends
                            // here as a toast, not as a crash report.
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Please Make sure the Facebook Link is entered");
                        }
                    });
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        /// <summary>
        /// Unlike the Facebook, Twitter and Google Plus handlers, this one opens LinkedIn in the
        /// device's external browser through Xamarin.Essentials Browser rather than in WebViewPage.
        /// </summary>
        private void OnLinkedinCommand()
        {
            try
            {
                Sponsor.LinkedInHandle
                    .TrySafe(async x =>
                    {
                        try
                        {
                            // The string overload of Browser.OpenAsync parses the handle as a URI,
                            // so a value that is not a valid absolute address throws and falls
                            // through to the toast below.
                            await Browser.OpenAsync(x, BrowserLaunchMode.External);
                        }
                        catch
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Please make sure the linkedin Link is correctly entered");
                        }
                    });
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        /// <summary>
        /// Follows the same flow as OnFacebookCommand, using GooglePlusHandle as the "url"
        /// parameter.
        /// </summary>
        private void OnGooglePlussCommand()
        {
            try
            {
                Sponsor.GooglePlusHandle
                    .TrySafe(async x =>
                    {
                        try
                        {
                            var navparams = new NavigationParameters();
                            navparams.Add("title", Title);
                            navparams.Add("url", x);
                            await _navigationService.NavigateAsync("WebViewPage", navparams);
                        }
                        catch
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Please make sure the Goodle plus Link is correctly entred");
                        }
                    });
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        /// <summary>
        /// Follows the same flow as OnFacebookCommand, using TwitterHandle as the "url" parameter;
        /// the "title" it sends is the sponsor title set in OnNavigatingTo.
        /// </summary>
        private void OnTwitterCommand()
        {
            try
            {
                Sponsor.TwitterHandle
                    .TrySafe(async x =>
                    {
                        try
                        {
                            var navparams = new NavigationParameters();
                            navparams.Add("title", Title);
                            navparams.Add("url", x);
                            await _navigationService.NavigateAsync("WebViewPage", navparams);
                        }
                        catch
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Please make sure the twitter Link is correctly entered");

                        }
                    });
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        public void OnEmailCommand()
        {
            try
            {
                Sponsor.Email
                    .TrySafe(x =>
                    {
                        try
                        {
                            // new Uri throws a UriFormatException when the resulting text is not a
                            // valid URI, and that exception lands in the catch and shows the
                            // toast.
                            Device.OpenUri(new Uri($"mailto:{x}"));
                        }
                        catch
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Please make sure the Email address is correctly entered");
                        }
                    });
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        /// <summary>
        /// Dials Sponsor.OfficeNumber. PhoneDialer.Open throws for a null or blank number and on
        /// devices without a dialer, and both cases end in the toast.
        /// </summary>
        private void OnCallCommand()
        {
            try
            {
                Sponsor.OfficeNumber
                    .TrySafe(x =>
                        {
                            try
                            {
                                PhoneDialer.Open(x);
                            }
                            catch
                            {
                                Acr.UserDialogs.UserDialogs.Instance.Toast("Please Make sure the office number is entered");
                            }
                        });
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        /// <summary>
        /// Receives the contact that SponsorsListPageViewModel sends under the "Sponsor" key and
        /// casts it to Contact.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            var sponsor = (Contact)parameters["Sponsor"];
            // Visibility is copied onto the contact before it is assigned to Sponsor, so bindings
            // that read FieldsVisibility already see the configured settings when the Sponsor
            // change notification fires.
            sponsor.FieldsVisibility = Configuration.FieldsVisibility;
            Sponsor = sponsor;                     
            // The Title set here is also the "title" value that the social-link handlers send to
            // WebViewPage.
            Title = sponsor.Title;
        }
    }
}
