// Stands in for Prism.Forms' PageNavigationService: URI navigation from the page the service belongs
// to, building registered pages from the container and calling their lifecycle interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using StandIn;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// URIs are page names separated by '/', each with an optional "?a=b&amp;c=d" query; a leading '/'
    /// replaces the app's main page. Each new page is placed after the one before it: into a
    /// NavigationPage, as a MasterDetailPage's detail (or pushed onto a detail NavigationPage), or
    /// modally when there is no navigation parent.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container)
        {
            _container = container;
        }

        /// <summary>The page this service navigates from; null for the app-level service, which uses the current page.</summary>
        public Page Page { get; set; }

        private Page FromPage => Page ?? (Application.Current?.MainPage == null ? null : PageUtilities.GetCurrentPage(Application.Current.MainPage));

        /// <summary>Whether the page is shown modally rather than placed into a navigation parent.</summary>
        protected virtual bool IsModal(Page page) => false;

        public Task NavigateAsync(string name) => NavigateAsync(name, null);

        public Task NavigateAsync(Uri uri)
        {
            var text = uri.OriginalString;
            if (uri.IsAbsoluteUri && !text.StartsWith("/"))
                text = "/" + uri.PathAndQuery.TrimStart('/');
            return NavigateAsync(text, null);
        }

        public Task NavigateAsync(string name, INavigationParameters parameters) => OnMainThread(() => Navigate(name, parameters), name);

        public Task GoBackAsync() => GoBackAsync(null);

        public Task GoBackAsync(INavigationParameters parameters) => OnMainThread(() => GoBack(parameters, false), "back");

        /// <summary>The device's back key: the page is popped as the platform pops it, and the page revealed gets OnNavigatedTo alone.</summary>
        public Task SystemGoBackAsync() => OnMainThread(() => GoBack(null, true), "back");

        /// <summary>Runs the step on the UI thread; a failure is logged, as Prism reports it in a result rather than throwing.</summary>
        private static Task OnMainThread(Action step, string what)
        {
            var done = new TaskCompletionSource<bool>();
            void Run()
            {
                try
                {
                    step();
                }
                catch (Exception ex)
                {
                    PhoneScreen.Show("log", $"Navigation ({what}) failed: {ex}");
                }
                done.SetResult(true);
            }
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(Run);
            else
                Run();
            return done.Task;
        }

        private void Navigate(string uri, INavigationParameters parameters)
        {
            var visible = PageUtilities.VisiblePages();
            var absolute = uri.StartsWith("/");
            var from = FromPage;

            // Build every page first, each told it is being navigated to before it is shown.
            var created = new List<(Page Page, NavigationParameters Parameters)>();
            foreach (var segment in uri.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var query = segment.IndexOf('?');
                var name = query < 0 ? segment : segment.Substring(0, query);
                var segmentParameters = new NavigationParameters(parameters) { Mode = NavigationMode.New };
                if (query >= 0)
                    foreach (var pair in segment.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var eq = pair.IndexOf('=');
                        segmentParameters.Add(Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq)),
                            eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' ')));
                    }
                var page = CreatePage(name);
                PageUtilities.OnNavigatingTo(page, segmentParameters);
                created.Add((page, segmentParameters));
            }
            if (created.Count == 0)
                return;

            // Place them, each after the one before it.
            var replaced = new List<Page>();
            if (absolute)
            {
                replaced.AddRange(Enumerable.Reverse(PageUtilities.ModalStack));
                if (Application.Current.MainPage != null)
                    replaced.Add(Application.Current.MainPage);
                foreach (var modal in PageUtilities.ModalStack)
                    modal.Parent = null;
                PageUtilities.ModalStack.Clear();
            }
            // The new pages are joined to each other before the first one is shown, since a
            // master-detail page can only be shown once it has its detail.
            var modals = new List<Page>();
            for (var i = 1; i < created.Count; i++)
                Place(created[i - 1].Page, created[i].Page, replaced, modals);
            var firstModals = new List<Page>();
            Place(absolute ? null : from, created[0].Page, replaced, firstModals);
            foreach (var modal in firstModals.Concat(modals))
            {
                PageUtilities.ModalStack.Add(modal);
                modal.Parent = Application.Current;
            }

            if (from != null)
                PageUtilities.OnNavigatedFrom(from, created[0].Parameters);
            foreach (var (page, pageParameters) in created)
                PageUtilities.OnNavigatedTo(page, pageParameters);
            foreach (var page in replaced)
                PageUtilities.DestroyPage(page);
            PageUtilities.UpdateVisibility(visible);
        }

        /// <summary>Builds the registered page from the container, with its view model and lifecycle forwarding.</summary>
        private Page CreatePage(string name)
        {
            var type = PageNavigationRegistry.GetPageType(name)
                ?? throw new KeyNotFoundException($"No page is registered for navigation under the name '{name}'.");
            // A NavigationPage gets its pages from the URI, so it is built empty rather than through
            // the container's choice of its widest constructor (which takes a root page).
            var page = typeof(NavigationPage).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null
                ? (Page)Activator.CreateInstance(type)
                : (Page)_container.Resolve(type);
            Autowire(page);
            PageUtilities.ForwardLifecycle(page);
            return page;
        }

        /// <summary>Autowires the pages a page holds, then the page, where AutowireViewModel is not set.</summary>
        private static void Autowire(Page page)
        {
            var children = page is TabbedPage tabbed ? tabbed.Children.ToList()
                : page is MasterDetailPage md ? new[] { md.Master, md.Detail }.Where(p => p != null).ToList()
                : new List<Page>();
            foreach (var child in children)
                Autowire(child);
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
                ViewModelLocator.SetAutowireViewModel(page, true);
        }

        /// <summary>Puts the page after the anchor (the page navigated from, or the previous page of the URI); modal pages are only collected.</summary>
        private void Place(Page anchor, Page page, List<Page> replaced, List<Page> modals)
        {
            if (anchor == null)
            {
                Application.Current.MainPage = page;
                return;
            }
            if (IsModal(page))
            {
                modals.Add(page);
                return;
            }
            var parent = NavigationParent(anchor);
            if (parent is NavigationPage nav)
            {
                nav.PushAsync(page, false);
            }
            else if (parent is MasterDetailPage md)
            {
                if (md.Detail is NavigationPage detailNav && !(page is NavigationPage))
                {
                    detailNav.PushAsync(page, false);
                }
                else
                {
                    if (md.Detail != null)
                        replaced.Add(md.Detail);
                    md.Detail = page;
                }
                foreach (var target in new object[] { md, md.BindingContext })
                    if (target is IMasterDetailPageOptions options)
                    {
                        md.IsPresented = options.IsPresentedAfterNavigation;
                        break;
                    }
            }
            else
            {
                modals.Add(page);
            }
        }

        /// <summary>The NavigationPage or MasterDetailPage that the page itself is, or that holds it; null for a root or modal page.</summary>
        private static Page NavigationParent(Page page)
        {
            for (Element e = page; e is Page p; e = e.Parent)
                if (p is NavigationPage || p is MasterDetailPage)
                    return p;
            return null;
        }

        private void GoBack(INavigationParameters parameters, bool systemBack)
        {
            var visible = PageUtilities.VisiblePages();
            var from = FromPage;
            if (from == null)
                return;
            Page popped;
            var modal = PageUtilities.GetModalRoot(from);
            var nav = NavigationParent(from) is MasterDetailPage md ? md.Detail as NavigationPage : NavigationParent(from) as NavigationPage;
            if (modal != null)
            {
                popped = modal;
                PageUtilities.ModalStack.Remove(modal);
                modal.Parent = null;
            }
            else if (nav != null && nav.StackDepth > 1)
            {
                popped = nav.CurrentPage;
                nav.PopAsync(false);
            }
            else
            {
                PhoneScreen.Show("log", "Navigation (back): there is no page to go back to.");
                return;
            }
            var revealed = PageUtilities.GetCurrentPage(Application.Current.MainPage);
            var backParameters = new NavigationParameters(parameters) { Mode = NavigationMode.Back };
            PageUtilities.OnNavigatedFrom(popped, backParameters);
            // The app's view models read what is handed back (town, comment, comments) in OnNavigatingTo.
            if (!systemBack)
                PageUtilities.OnNavigatingTo(revealed, backParameters);
            PageUtilities.OnNavigatedTo(revealed, backParameters);
            PageUtilities.DestroyPage(popped);
            PageUtilities.UpdateVisibility(visible);
        }
    }
}
