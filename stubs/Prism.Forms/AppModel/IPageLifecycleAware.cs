// Stands in for Prism.Forms' Prism.AppModel.IPageLifecycleAware: the page's Appearing and
// Disappearing, forwarded to the page and its view model by the navigation service.
namespace Prism.AppModel
{
    public interface IPageLifecycleAware
    {
        void OnAppearing();

        void OnDisappearing();
    }
}
