// Stands in for Prism.Forms' Prism.Common.PageUtilities: finding the page the user sees, and calling
// the lifecycle interfaces on a page, its view model and the pages it holds. Also keeps the stand-in's
// own modal stack (popups and modal pages), since no platform renderer shows Forms' modal pages here.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.AppModel;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        /// <summary>Pages shown modally over the main page, the last one on top.</summary>
        internal static readonly List<Page> ModalStack = new List<Page>();

        /// <summary>
        /// The page the user sees: the top of the modal stack when there is one, else the main page,
        /// following a master-detail page's detail, a navigation page's and a tabbed page's current page.
        /// </summary>
        public static Page GetCurrentPage(Page mainPage)
        {
            var page = ModalStack.Count > 0 ? ModalStack[ModalStack.Count - 1] : mainPage;
            while (true)
            {
                if (page is MasterDetailPage md && md.Detail != null)
                    page = md.Detail;
                else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                    page = container.CurrentPage;
                else
                    return page;
            }
        }

        /// <summary>The modal page holding the page (itself or an ancestor), or null.</summary>
        internal static Page GetModalRoot(Page page)
        {
            for (Element e = page; e != null; e = e.Parent)
                if (e is Page p && ModalStack.Contains(p))
                    return p;
            return null;
        }

        /// <summary>The page and the pages it shows at once: a tabbed page's children, a master-detail page's master.</summary>
        private static IEnumerable<Page> WithShownChildren(Page page)
        {
            yield return page;
            if (page is TabbedPage tabbed)
                foreach (var child in tabbed.Children)
                    yield return child;
            if (page is MasterDetailPage md && md.Master != null)
                yield return md.Master;
        }

        /// <summary>Every page the page holds, innermost first, then the page.</summary>
        private static IEnumerable<Page> WithAllDescendants(Page page)
        {
            IEnumerable<Page> children = Enumerable.Empty<Page>();
            if (page is NavigationPage nav)
                children = nav.Navigation.NavigationStack.Reverse();
            else if (page is TabbedPage tabbed)
                children = tabbed.Children;
            else if (page is MasterDetailPage md)
                children = new[] { md.Detail, md.Master }.Where(p => p != null);
            foreach (var child in children)
                foreach (var p in WithAllDescendants(child))
                    yield return p;
            yield return page;
        }

        /// <summary>Calls the action on each page and on each distinct view model once.</summary>
        private static void Invoke<T>(IEnumerable<Page> pages, Action<T> action) where T : class
        {
            var done = new HashSet<object>();
            foreach (var page in pages.ToList())
                foreach (var target in new object[] { page, page.BindingContext })
                    if (target is T aware && done.Add(target))
                        action(aware);
        }

        internal static void OnNavigatingTo(Page page, INavigationParameters parameters) =>
            Invoke<INavigatingAware>(WithShownChildren(page), a => a.OnNavigatingTo(parameters));

        internal static void OnNavigatedTo(Page page, INavigationParameters parameters) =>
            Invoke<INavigatedAware>(WithShownChildren(page), a => a.OnNavigatedTo(parameters));

        internal static void OnNavigatedFrom(Page page, INavigationParameters parameters) =>
            Invoke<INavigatedAware>(WithShownChildren(page), a => a.OnNavigatedFrom(parameters));

        /// <summary>Destroys the page, every page it holds, and their view models.</summary>
        internal static void DestroyPage(Page page) =>
            Invoke<IDestructible>(WithAllDescendants(page), a => a.Destroy());

        /// <summary>Forwards the page's Appearing and Disappearing to it and its view model, for it and the pages it holds.</summary>
        internal static void ForwardLifecycle(Page page)
        {
            foreach (var p in WithAllDescendants(page))
            {
                p.Appearing += (s, e) => Invoke<IPageLifecycleAware>(new[] { p }, a => a.OnAppearing());
                p.Disappearing += (s, e) => Invoke<IPageLifecycleAware>(new[] { p }, a => a.OnDisappearing());
            }
        }

        /// <summary>The pages on screen: the main page's chain of shown pages, then each modal page's.</summary>
        internal static List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            foreach (var root in new[] { Application.Current?.MainPage }.Concat(ModalStack))
            {
                var page = root;
                while (page != null)
                {
                    pages.Add(page);
                    if (page is MasterDetailPage md)
                    {
                        if (md.IsPresented && md.Master != null)
                            pages.Add(md.Master);
                        page = md.Detail;
                    }
                    else
                        page = (page as IPageContainer<Page>)?.CurrentPage;
                }
            }
            return pages;
        }

        /// <summary>Sends Disappearing to pages no longer on screen and Appearing to pages now on it, as a platform does.</summary>
        internal static void UpdateVisibility(List<Page> before)
        {
            var after = VisiblePages();
            foreach (var page in Enumerable.Reverse(before).Where(p => !after.Contains(p)))
                page.SendDisappearing();
            foreach (var page in after.Where(p => !before.Contains(p)))
                page.SendAppearing();
        }
    }
}
