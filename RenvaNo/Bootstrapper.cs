/*
 * Builds one settings object per feature module and registers each one in the Unity container
 * under that module's configuration interface. RegisterTypes is the single entry point: it gets
 * the container from the Prism registry and calls one private factory per module. Each factory
 * returns a new object filled by an object initializer. The factories share no state except three
 * style constants used by the home tiles and the library's default tile options. Pages are named
 * by navigation-path strings that recur across factories, so renaming a page means updating every
 * occurrence.
 */
using Prism.Ioc;
using Prism.Unity;
using MelriTix.Core.Controls;
using MelriTix.Core.Controls.Options;
using MelriTix.Core.Enum;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Chat.Options;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.Options;
using MelriTix.Modules.Facilities.Options;
using MelriTix.Modules.Home.Options;
using MelriTix.Modules.Inbox.Options;
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.Weather.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Xamarin.Forms;

namespace RenvaNo
{
    /// <summary>
    /// Holds no instance state apart from the constants below, so one instance can run
    /// RegisterTypes without any setup first.
    /// </summary>
    public class Bootstrapper
    {
        #region MENU_ITEM_OPTION_VALUES
        /// <summary>
        /// Shared style values for the grid tiles. Every tile in the home ConfiguredModules list
        /// and the library DefaultMenuItemOptions reads these, so changing one restyles all of them
        /// together. CircleHeight is not shared this way: it is written as 75 on each tile and has
        /// to be changed in each place.
        /// </summary>
        private const double MENU_ITEM_OPTION_TextSize = 10;
        private const double MENU_ITEM_OPTION_BORDER_RADIUS = 10;
        private const double MENU_ITEM_OPTION_FONT_ICON_SIZE = 40;
        #endregion

        /// <summary>
        /// Each call to a Get* factory builds a fresh object, and RegisterInstance hands that
        /// object to the container. Every later resolve of the interface then returns that same
        /// object, not a copy. The ten interfaces are all different and each is registered once, so
        /// the order of these calls does not affect the result.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // GetContainer exposes the underlying Unity container so the non-generic
            // RegisterInstance(Type, object) overload can pair each interface with its
            // already-built object.
            var container = containerRegistry.GetContainer();

            #region CONFIGURED MODULES INITIALISATION
            // The factory returns the concrete HomeModuleConfiguration type, while the
            // registration is keyed by the interface. Code resolving the interface sees only the
            // members that the interface declares.
            container.RegisterInstance(typeof(IHomeModuleConfiguration), GetHomeModuleConfiguration());

            container.RegisterInstance(typeof(IContactModuleConfiguration), GetContactModuleConfiguration());

            container.RegisterInstance(typeof(IEventModuleConfiguration), GetEventModuleConfiguration());

            container.RegisterInstance(typeof(IUserModuleConfiguration), GetUserModuleConfiguration());

            container.RegisterInstance(typeof(ICoreControlsModuleConfiguration), GetCoreControlsModuleConfiguration());

            container.RegisterInstance(typeof(IStationModuleConfiguration), GetStationModuleConfiguration());

            container.RegisterInstance(typeof(IInboxModuleConfiguration), GetInboxModuleConfiguration());

            container.RegisterInstance(typeof(IWeatherModuleConfiguration), GetWeatherModuleConfiguration());

            container.RegisterInstance(typeof(IChatModuleConfiguration), GetChatModuleConfiguration());

            container.RegisterInstance(typeof(ILibraryModuleConfiguration), GetLibraryModuleConfiguration());
            #endregion
        }

        /// <summary>
        /// The empty initializer leaves every property at the default that
        /// StationModuleConfiguration itself sets.
        /// </summary>
        private IStationModuleConfiguration GetStationModuleConfiguration()
        {
            return new StationModuleConfiguration
            {
            };
        }

        /// <summary>
        /// Describes the home screen in four parts: banner and caption text, the side menu, the
        /// side-menu footer, and the tile grid in ConfiguredModules. MaxMenuColumns caps the grid
        /// width at 4 while the tile list holds ten entries. The side-menu "Home" entry uses the
        /// same three-segment path as RootPageUrl in the user configuration.
        /// </summary>
        private HomeModuleConfiguration GetHomeModuleConfiguration()
        {
            return new HomeModuleConfiguration
            {
                Title = "Home",
                BannerImageUrl = "salesHomeBanner.png",
                ShowBannerImages = true,
                BannerHeight = 210,
                BannerDescription = "Mirirex Business Sales Conference",
                CaptionTitle = "Ready?",
                CaptionDescription = "The future is exciting.",
                MaxMenuColumns = 4,
                ShapeType = ShapeType.Rectangle,
                SideMenuOptions = new List<MenuItemOptions>
                {
                    new MenuItemOptions
                    {
                        // OrderIndex is set only on this side-menu entry; the Profile entry leaves
                        // it at its default. Both entries give Icon as a single char code, unlike
                        // the string icon used by the inbox configuration.
                        Title = "Home",
                        DrillDownPage = "AppMasterDetailPage/NavigationPage/GridHomePage",
                        Icon = '\uE911',
                        OrderIndex = 0,
                        ShowIfUnauthenticated = true
                    },
                    new MenuItemOptions
                    {
                        Title = "Profile",
                        DrillDownPage = "NavigationPage/ProfilePage",
                        Icon = '\uE9D6'
                    }
                },
                SideMenuFooterOptions = new List<MenuItemOptions>
                {
                    new MenuItemOptions
                    {
                        // Logout navigates to a two-segment path ending in LoginPage. The Register
                        // tile below uses the bare "LoginPage" name instead.
                        Title = "Logout",
                        DrillDownPage = "NavigationPage/LoginPage",
                        Icon = '\uE9D3',
                        ShowIfUnauthenticated = true
                    }
                },
                ConfiguredModules = new List<MenuItemOptions>
                {
                    new MenuItemOptions
                    {
                        // This first tile is the only one marked IsFeaturedDrilldown and the only
                        // one carrying a FeaturedDrilldownObject. Its Event is built inline, so
                        // the details page it opens gets this fixed event rather than one chosen
                        // from a list. StartTime and EndTime are TimeSpans measured from midnight:
                        // FromHours(11) and FromHours(12) give a one-hour slot on EventDate. The
                        // tile explicitly sets ShowIfUnauthenticated to false, while most other
                        // tiles leave that flag unset. Further down, the Notifications tile alone
                        // adds BadgeBindingKey, StrokeColor and BadgeBoxColor. The "Connect with
                        // Us" tile sets OpenExternalApp with an ExternalAppUrl and no
                        // DrillDownPage. The Register tile alone sets ShowOnlyForUnauthenticated.
                        Icon = '\uE9CC',
                        Title = "Event Details",
                        DrillDownPage = "EventDetailsPage",
                        LabelTextColor = Color.Black,
                        ShowIfUnauthenticated = false,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE,
                        IsFeaturedDrilldown = true,
                        FeaturedDrilldownObject = new Event
                        {
                            Address ="Sun City",
                            AllowRsvp = false,
                            Description = "The Mirirex Business Sales Conference an annual conference, where we gather to motivate the sales force for the year ahead, educate and inform our teams of new technologies , changing market landscapes and of-course to celebrate our top sales achievers. \n\nA great opportunity to connect with your peers and colleagues from all over the world. We will take some time to reflect on some of our key achievements and discuss the opportunities for growth within Mirirex Business. We Mean Business!\n\no   Date: 20-21 June 2019\no   Venue: Sun City, North West\no   Conference Start Time – Day 1 : 11h00\no   Conference Start Time – Day 2: 09h00\no   Conference Dress Code: Business Attire\no   Gala Dinner Dress Code: Formal Attire",
                            EndTime = TimeSpan.FromHours(12),
                            StartTime = TimeSpan.FromHours(11),
                            EventDate = new DateTime(2019, 6, 20),
                            Latitude = -25.3455,
                            Longitude = 27.10469999999998,
                            Name = "Mirirex Business Sales Conference",
                            Venue = "Sun City",
                            PresenterName = "Thandi Nkosi",
                            PresenterDescription = "Mirirex Director",
                            EventCategory = 2
                        }
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9C8',
                        Title = "Colleague\n Connect",
                        DrillDownPage = "AttendeeConnectPage",
                        LabelTextColor = Color.Black,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9C3',
                        Title = "Agenda",
                        LabelTextColor = Color.Black,
                        DrillDownPage = "EventGroupedListPage",
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9D9',
                        BadgeBindingKey = "NotificationBadge",
                        Title = "Notifications",
                        LabelTextColor = Color.Black,
                        DrillDownPage = "InboxPage",
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        StrokeColor = Color.Green,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE,
                        BadgeBoxColor = Color.Gray
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9C7',
                        Title = $"Check-In/Out",
                        DrillDownPage = "EventQRCodeScanPage",
                        LabelTextColor = Color.Black,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9DD',
                        Title = "Connect\n with Us",
                        OpenExternalApp = true,
                        ShowIfUnauthenticated = true,
                        ExternalAppUrl = $"whatsapp://send?phone=+27000000000",
                        LabelTextColor = Color.Black,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9DE',
                        Title = "Register",
                        LabelTextColor = Color.Black,
                        DrillDownPage = "LoginPage",
                        ShowOnlyForUnauthenticated = true,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9E2',
                        Title = "Sponsors",
                        DrillDownPage = "SponsorsListPage",
                        LabelTextColor = Color.Black,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9E9',
                        Title = "Speakers",
                        DrillDownPage = "ContactsListPage",
                        LabelTextColor = Color.Black,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    },
                    new MenuItemOptions
                    {
                        Icon = '\uE9C4',
                        Title = "Attendees",
                        DrillDownPage = "UsersListPage",
                        LabelTextColor = Color.Black,
                        BackgroundColor = Palette.PrimaryColor,
                        CircleHeight = 75,
                        CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                        TextSize = MENU_ITEM_OPTION_TextSize,
                        StrokeWidth = 0,
                        ShapeType = ShapeType.Rectangle,
                        FontIconColor = Color.White,
                        FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE
                    }
                },
            };
        }

        /// <summary>
        /// EventListOptions drills into EventDetailsPage, the same page the featured home tile
        /// opens. ImageUrlPlaceholder reuses the home banner image file.
        /// </summary>
        private EventModuleConfiguration GetEventModuleConfiguration()
        {
            // EventListEnabled is set to true alongside the list options.
            return new EventModuleConfiguration
            {
                EventListEnabled = true,
                EventListOptions = new ListPageOptions
                {
                    Title = "Agenda",
                    DrillDownPage = "EventDetailsPage",
                    PlaceHolderText = "No events found"
                },
                ImageUrlPlaceholder = "salesHomeBanner.png"
            };
        }

        /// <summary>
        /// Configures only the chat list page. Its DrillDownPage names the page opened from that
        /// list.
        /// </summary>
        private IChatModuleConfiguration GetChatModuleConfiguration()
        {
            // ListPageOptions is created with an explicit empty constructor call before its
            // initializer; the result is the same as the bare initializer used by the other
            // factories.
            return new ChatModuleConfiguration
            {
                ChatListPageOptions = new ListPageOptions()
                {
                    DrillDownPage = "ConversationDetailsPage",
                    PlaceHolderText = "Search chats by recepient or message content",
                    Title = "Messages"
                }
            };
        }

        /// <summary>
        /// Combines the forecast page title with everything the weather module needs to fetch and
        /// cache a forecast. That includes the service base address (ending in a slash), a numeric
        /// city code, the key value, and a 30-minute caching window. It also sets the two texts
        /// shown before data loads and when loading fails.
        /// </summary>
        private IWeatherModuleConfiguration GetWeatherModuleConfiguration()
        {
            // CityCode is an int and CityName a separate display string. Nothing here ties the two
            // together, so changing the city means updating both.
            return new WeatherModuleConfiguration
            {
                WeatherForecastPage = new PageOptions { Title = "Weather Forecast" },
                Url = $"http://dataservice.accuweather.com/forecasts/v1/",
                CityCode = 305449,
                Apikey = "YOUR_ACCUWEATHER_API_KEY",
                CachingDurationInMinutes = 30,
                CityName = "Pretoria",
                LoadingWeatherPlaceholder = "We don't have any weather information yet.",
                NoWeatherResultsPlaceholder = "Sorry we couldn't load the weather report at this time"
            };
        }

        /// <summary>
        /// Sets up three contact lists. Each one opens ContactDetailsPage when an entry is chosen.
        /// </summary>
        private ContactModuleConfiguration GetContactModuleConfiguration()
        {
            // ADUsersList gets its data from a relative API path with no host. DefaultBackendUrl
            // in the user configuration ends in a slash, and this path begins without one.
            // CacheValidity is set to 0 here and on the inbox list. FieldsVisibility picks the
            // enum value PublicAndShared for contact fields.
            return new ContactModuleConfiguration
            {
                ADUsersList = new ADUsersListOptions
                {
                    Url = "api/ContactApi/GetEmployeeList",
                    Title = "Employee Directory",
                    CacheValidity = 0,
                    PlaceHolderText = "Search for employees by name or position in the search bar above",
                    DrillDownPage = "ContactDetailsPage"
                },
                FieldsVisibility = FieldsVisibility.PublicAndShared,
                ADUsersListEnabled = true,
                ContactList = new ListPageOptions
                {
                    DrillDownPage = "ContactDetailsPage",
                    PlaceHolderText = "Search for signatories by name or position in the search bar above",
                    Title = "Speakers"
                },
                UserList = new ListPageOptions
                {
                    DrillDownPage = "ContactDetailsPage",
                    PlaceHolderText = "The Attendees list id currently empty",
                    Title = "Attendees"
                }

            };
        }

        /// <summary>
        /// Bundles the inbox list page settings with the identifiers used for notifications:
        /// AppName, Environment and SenderId.
        /// </summary>
        private IInboxModuleConfiguration GetInboxModuleConfiguration()
        {
            // The inbox list's DrillDownPage is InboxPage, the same page the Notifications home
            // tile opens. DefaultNotficationIcon is a one-character string, not the char type used
            // for menu icons. CanDirectMessage is switched off.
            return new InboxModuleConfiguration
            {
                InboxList = new ListPageOptions
                {
                    CacheValidity = 0,
                    DrillDownPage = "InboxPage",
                    PlaceHolderText = "Sorry you don't have any inbox items yet.",
                    Title = "Inbox"
                },
                CanDirectMessage = false,
                DefaultNotficationIcon = "\uF1EA",
                AppName = "MelriTix",
                Environment = "saps",
                SenderId = "YOUR_PUSH_SENDER_ID"
            };
        }

        /// <summary>
        /// Holds the profile page options, the login page options, and account settings such as the
        /// backend address, login style and post-login root page.
        /// </summary>
        private IUserModuleConfiguration GetUserModuleConfiguration()
        {
            // RootPageUrl matches the path of the side-menu "Home" entry, and
            // AfterRegistrationTitle matches the Profile page title, so these pairs need to change
            // together. DefaultDomain keeps its leading "@". UseFullDomainUsername and LoginType
            // UserNameOnly are set side by side. RunAfterRegisteringSynchronise and
            // IsLoginDetailsMandatory are flags on the profile page options.
            return new UserModuleConfiguration
            {
                UserProfilePageOptions = new UserProfilePageOptions
                {
                    Title = "Profile",
                    RunAfterRegisteringSynchronise = true,
                    ShowProfileNote = true,
                    ProfileNote = "These flood warnings and weather updates relate to the Klottey Korle Constituency only.",
                    IsLoginDetailsMandatory = false,
                    ThankYouText = "Thank you for downloading the Community App",
                    Slogan = "Together we can improve our communities",
                    ShowSlogan = false
                },
                LoginPageOptions = new LoginPageOptions
                {
                    Title = "Login",
                    AppTitle = "",
                    BackgroundColor = Color.White
                },
                DefaultBackendUrl = "http://test.conference.example/",
                DefaultDomain = "@testdomain.example",
                LoginType = LoginType.UserNameOnly,
                UseFullDomainUsername = true,
                OtpWith = OtpWith.Normal,
                RegisterText = "Mirirex Business Sales Conference",
                BeforeRegistrationTitle = "Register",
                AfterRegistrationTitle = "Profile",
                RootPageUrl = "AppMasterDetailPage/NavigationPage/GridHomePage"
            };
        }

        /// <summary>
        /// Registers a default-constructed object, so every core-controls setting keeps the value
        /// its class gives it.
        /// </summary>
        private ICoreControlsModuleConfiguration GetCoreControlsModuleConfiguration()
        {
            return new CoreControlsModuleConfiguration();
        }

        /// <summary>
        /// Sets up the library folder list, a default tile style for library items, and the gallery
        /// layout choices.
        /// </summary>
        private ILibraryModuleConfiguration GetLibraryModuleConfiguration()
        {
            // DefaultMenuItemOptions repeats the home tile style through the shared constants. It
            // adds the button, border and badge colours as hex strings instead of Color values.
            // The folder list allows pull-to-refresh and uses PickerMode None. Gallery pictures
            // may be added, and the gallery view types are chosen from their enums.
            return new LibraryModuleConfiguration
            {
                LibraryFolderPage = new ListPageOptions
                {
                    AllowPullToRefresh = true,
                    PlaceHolderText = "Sorry there are no libraries available",
                    Title = "Folders",
                    PickerMode = ListItemPickerMode.None
                },
                DefaultMenuItemOptions = new MenuItemOptions()
                {
                    ButtonColor = "#62a73b",
                    ButtonBorderColor = "#4d8031",
                    ButtonBadgeColor = "#3498db",
                    BackgroundColor = Palette.PrimaryColor,
                    CircleHeight = 75,
                    TextSize = MENU_ITEM_OPTION_TextSize,
                    StrokeWidth = 0,
                    ShapeType = ShapeType.Rectangle,
                    FontIconColor = Color.White,
                    FontIconSize = MENU_ITEM_OPTION_FONT_ICON_SIZE,
                    CornerRadius = MENU_ITEM_OPTION_BORDER_RADIUS,
                    LabelTextColor = Color.Black
                },
                GalleryDetailViewType = GalleryDetailViewType.FullAttachementList,
                GalleryViewType = GalleryViewType.AfterFolderContent,
                AllowAddingGalleryPictures = true
            };
        }
    }
}
