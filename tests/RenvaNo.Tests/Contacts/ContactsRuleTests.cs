using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelriTix.Core.Models;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Contacts.Services;
using MelriTix.Modules.Contacts.ViewModels;
using Prism.Navigation;
using Unity;
using Xunit;

namespace RenvaNo.Tests.Contacts
{
    /// <summary>The rules the contact lists rest on: which flag each list keeps, and the name search.</summary>
    public class ContactsRuleTests
    {
        private static Contact Person(string first, string last, int? flags) =>
            new Contact { Id = Guid.NewGuid(), Firstname = first, Lastname = last, ContactFlags = flags };

        private static readonly List<Contact> Contacts = new List<Contact>
        {
            Person("Lindiwe", "Dlamini", null),
            Person("Pieter", "van Wyk", null),
            Person("Acme", "Logistics", 1),
            Person("Thabo", "Sithole", 2),
            Person("Grace", "Mensah", 2),
            Person("Digital sales", "break-away", 4)
        };

        private static IContactModuleConfiguration Configuration() => new ContactModuleConfiguration
        {
            ADUsersList = new ADUsersListOptions(),
            ContactList = new ListPageOptions { Title = "Speakers" },
            UserList = new ListPageOptions { Title = "Attendees" }
        };

        private static IUnityContainer Container(IContactsService service)
        {
            var container = new UnityContainer();
            container.RegisterInstance(Configuration());
            container.RegisterInstance(service);
            return container;
        }

        private static List<string> Names(IEnumerable<Contact> contacts) => contacts.Select(c => c.FullName).ToList();

        [Fact]
        public void Each_list_keeps_the_contacts_of_its_flag()
        {
            var service = new ListedContacts(Contacts);
            var container = Container(service);

            var speakers = new ContactsListPageViewModel(Configuration(), service, null);
            speakers.OnNavigatingTo(new NavigationParameters());
            Assert.Equal(new[] { "Lindiwe Dlamini", "Pieter van Wyk" }, Names(speakers.ListItems));

            var sponsors = new SponsorsListPageViewModel(Configuration(), service, null, container);
            sponsors.OnNavigatingTo(new NavigationParameters());
            Assert.Equal(("Sponsors", true), (sponsors.Title, sponsors.IsSponsors));
            Assert.Equal(new[] { "Acme Logistics" }, Names(sponsors.Sponsors));

            var sessions = new SponsorsListPageViewModel(Configuration(), service, null, container);
            sessions.OnNavigatingTo(new NavigationParameters { { "session", true } });
            Assert.Equal(("Break-away Sessions", false), (sessions.Title, sessions.IsSponsors));
            Assert.Equal(new[] { "Digital sales break-away" }, Names(sessions.Sponsors));

            var nominees = new NomineesListPageViewModel(Configuration(), service, null);
            nominees.OnNavigatingTo(new NavigationParameters());
            Assert.Equal(new[] { "Grace Mensah", "Thabo Sithole" }, Names(nominees.ListItems));
        }

        [Fact]
        public void Search_matches_part_of_the_name_in_any_case_and_an_empty_search_shows_all()
        {
            var service = new ListedContacts(Contacts);
            var speakers = new ContactsListPageViewModel(Configuration(), service, null);
            speakers.OnNavigatingTo(new NavigationParameters());

            speakers.SearchQueryText = "VAN w";
            Assert.Equal(new[] { "Pieter van Wyk" }, Names(speakers.ListItems));
            speakers.SearchQueryText = "";
            Assert.Equal(2, speakers.ListItems.Count);

            service.Users = new List<UserModel>
            {
                new UserModel { Id = 2, Firstname = "Ben", Lastname = "Mokoena" },
                new UserModel { Id = 1, Firstname = "Anna", Lastname = "Botha" },
                new UserModel { Id = 9, Firstname = " ", Lastname = "" }
            };
            var attendees = new UsersListPageViewModel(Configuration(), null, Container(service));
            attendees.OnNavigatingTo(new NavigationParameters());
            Assert.Equal(new[] { "Anna Botha", "Ben Mokoena" }, attendees.ListItems.Select(u => u.FullName));

            attendees.SearchQueryText = "moK";
            Assert.Equal(new[] { "Ben Mokoena" }, attendees.ListItems.Select(u => u.FullName));
            attendees.SearchQueryText = null;
            Assert.Equal(2, attendees.ListItems.Count);
        }

        [Fact]
        public void A_pull_refreshes_the_list_that_is_searched_and_a_failed_pull_keeps_the_list_and_stops()
        {
            var contacts = new List<Contact>(Contacts);
            var service = new ListedContacts(contacts)
            {
                Users = new List<UserModel> { new UserModel { Id = 1, Firstname = "Anna", Lastname = "Botha" } }
            };
            var speakers = new ContactsListPageViewModel(Configuration(), service, null);
            speakers.OnNavigatingTo(new NavigationParameters());
            contacts.Add(Person("Zanele", "Khumalo", null));
            speakers.PullingCurrentCommand.Execute(null);
            speakers.SearchQueryText = "zan";
            Assert.Equal(new[] { "Zanele Khumalo" }, Names(speakers.ListItems));

            var tabbed = new TabbedContactPageViewModel(Configuration(), service, null);
            var nominees = new NomineesListPageViewModel(Configuration(), service, null);
            var attendees = new UsersListPageViewModel(Configuration(), null, Container(service));
            var connections = new AttendeeConnectPageViewModel(null, Container(service));
            foreach (var page in new PrismBaseViewModel[] { tabbed, nominees, attendees })
                page.OnNavigatingTo(new NavigationParameters());
            connections.OnNavigatingTo(new NavigationParameters());

            service.Failure = new TimeoutException("no answer");
            speakers.PullingCurrentCommand.Execute(null);
            tabbed.PullingCurrentCommand.Execute(null);
            nominees.PullingCurrentCommand.Execute(null);
            attendees.PullingCurrentCommand.Execute(null);
            connections.RefreshCommand.Execute(null);
            Assert.Equal(new[] { false, false, false, false, false },
                new[] { speakers.IsRefreshing, tabbed.IsRefreshing, nominees.IsRefreshing, attendees.IsRefreshing, connections.IsRefreshing });
            Assert.Equal(new[] { 1, 7, 2, 1, 1 },
                new[] { speakers.ListItems.Count, tabbed.ListItems.Count, nominees.ListItems.Count, attendees.ListItems.Count, connections.ListItems.Count });
        }

        [Fact]
        public void The_employee_search_shows_the_results_of_the_last_text_and_a_failed_search_keeps_them()
        {
            var searches = new Dictionary<string, TaskCompletionSource<List<Contact>>>();
            var service = new ListedContacts(Contacts)
            {
                Search = term => (searches[term] = new TaskCompletionSource<List<Contact>>()).Task
            };
            var directory = new EmployeeDirectoryPageViewModel(service, Configuration(), null);

            // Each search's end runs as it comes, as the phone's loop would run it next.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                directory.SearchQueryText = "s";
                directory.SearchQueryText = "si";
                searches["si"].SetResult(service.QueryList(Contacts, "si").ToList());
                searches["s"].SetResult(service.QueryList(Contacts, "s").ToList());
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            Assert.Equal(new[] { "Thabo Sithole" }, Names(directory.ListItems));

            service.Search = term => Task.FromException<List<Contact>>(new TimeoutException("no answer"));
            directory.SearchQueryText = "sit";
            Assert.Equal(new[] { "Thabo Sithole" }, Names(directory.ListItems));
        }

        /// <summary>A contacts service over fixed lists; with a Failure set, its fetches fail with it.</summary>
        private sealed class ListedContacts : IContactsService
        {
            private readonly List<Contact> _contacts;
            public List<UserModel> Users { get; set; } = new List<UserModel>();
            public Func<string, Task<List<Contact>>> Search { get; set; }
            public Exception Failure { get; set; }

            public ListedContacts(List<Contact> contacts) => _contacts = contacts;

            private Task<IEnumerable<T>> Answer<T>(IEnumerable<T> items) =>
                Failure == null ? Task.FromResult(items) : Task.FromException<IEnumerable<T>>(Failure);

            public IObservable<IEnumerable<Contact>> GetFullList() => Observable.Return<IEnumerable<Contact>>(_contacts);
            public IEnumerable<Contact> QueryList(IEnumerable<Contact> list, string query) => new ContactsService().QueryList(list, query);
            public IEnumerable<ItemPickerListGrouping<string, Contact>> GroupListAsync(List<Contact> items) => throw new NotSupportedException();
            public Task<List<Contact>> SearchEmployeeAsync(string term) => Search(term);
            public Task<IEnumerable<Contact>> GetCurrentContactListAsync(int type = 1) => Answer<Contact>(_contacts);
            public Task<IEnumerable<UserModel>> GetConnections() => Answer<UserModel>(Users);
            public Task<IEnumerable<UserModel>> GetUsers() => Answer<UserModel>(Users);
            public Task<UserModel> ConnectToCollegue(long userId) => throw new NotSupportedException();
            public IObservable<IEnumerable<UserModel>> GetAttendees() => Observable.Return<IEnumerable<UserModel>>(Users);
        }
    }
}
