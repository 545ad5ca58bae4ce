// Stands in for Prism.Forms' Prism.Mvvm.ViewModelLocator: the AutowireViewModel attached property
// and the view → view model convention (Views.X → ViewModels.XViewModel in the view's assembly).
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        private static readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        /// <summary>True builds the view model for the view at once; false keeps navigation from doing it.</summary>
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null,
                propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue == true)
                Autowire(bindable);
        }

        /// <summary>Maps a view to its view model, ahead of the naming convention.</summary>
        internal static void Register(Type viewType, Type viewModelType)
        {
            _viewModels[viewType] = viewModelType;
        }

        internal static Type GetViewModelType(Type viewType)
        {
            if (_viewModels.TryGetValue(viewType, out var registered))
                return registered;
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }

        /// <summary>
        /// Sets the view's BindingContext to its view model, built by the container; a page's view
        /// model gets the page's own navigation service.
        /// </summary>
        internal static void Autowire(BindableObject view)
        {
            var container = ContainerLocator.Container;
            var viewModelType = GetViewModelType(view.GetType());
            if (container == null || viewModelType == null)
                return;
            view.BindingContext = view is Page page
                ? container.Resolve(viewModelType, (typeof(INavigationService), Prism.Navigation.Xaml.Navigation.GetNavigationService(page)))
                : container.Resolve(viewModelType);
        }
    }
}
