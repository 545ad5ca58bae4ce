// Stands in for Prism.Forms' navigation interfaces (Prism.Navigation): INavigationService and the
// lifecycle interfaces the navigation service calls on a page and on its view model.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>Navigates from the page it belongs to (the app's current page for the app-level one).</summary>
    public interface INavigationService
    {
        Task NavigateAsync(string name);

        Task NavigateAsync(string name, INavigationParameters parameters);

        Task NavigateAsync(Uri uri);

        Task GoBackAsync();

        Task GoBackAsync(INavigationParameters parameters);
    }

    /// <summary>Called before the page is shown (and, with mode Back, when going back to it).</summary>
    public interface INavigatingAware
    {
        void OnNavigatingTo(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    /// <summary>Called when the page leaves the app's pages for good.</summary>
    public interface IDestructible
    {
        void Destroy();
    }

    /// <summary>Whether a master-detail page shows its master after navigating its detail.</summary>
    public interface IMasterDetailPageOptions
    {
        bool IsPresentedAfterNavigation { get; }
    }
}
