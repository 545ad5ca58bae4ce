/*
 * Runs when Prism navigates to this tabbed page. Each child tab whose binding context is a
 * GalleryPageViewModel gets the tabbed page's navigation service and the tab number from its
 * GalleryPage.
 */
using MelriTix.Modules.Libraries.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;

namespace MelriTix.Modules.Libraries.Views

{
    public partial class GalleryTabbedPage : TabbedPage, INavigatingAware
    {
        public GalleryTabbedPage()
        {
            InitializeComponent();
        }


        public void OnNavigatingTo(INavigationParameters parameters)
        {
           foreach (var page in Children)
           {
             var galleryPage = page as GalleryPage;
             var vm = BindingContext as GalleryTabbedPageViewModel;
              // Children bound to any other view model type are skipped. TabNumber is set to null
              // when the child is not a GalleryPage.
              if((page.BindingContext as GalleryPageViewModel) != null)
              {
               (page.BindingContext as GalleryPageViewModel).SetNavigationService(vm.NavigationService);
                (page.BindingContext as GalleryPageViewModel).TabNumber =galleryPage?.TabNumber ;
              } 
                }  
        }
    }
}
