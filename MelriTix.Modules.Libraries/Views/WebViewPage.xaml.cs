/*
 * Shows a web page from the "url" navigation parameter beneath a thin progress bar. The
 * constructor makes a stack layout holding the bar the page content. OnNavigatingTo sets the title
 * label, animates the bar, and then appends a WebView. The WebView's Navigating and Navigated
 * events show and hide the bar.
 */
using Prism.Navigation;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelriTix.Core.Extensions;

namespace MelriTix.Modules.Libraries.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage, INavigatingAware
    {

        /// <summary>
        /// The bar starts visible at 0.2 progress, so it shows activity before the WebView exists.
        /// </summary>
        readonly ProgressBar _progressBar = new ProgressBar
        {
            HeightRequest = 3,
            Progress = .2,
            IsVisible = true,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.White
        };

        readonly StackLayout _stackLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        public WebViewPage()
        {
            InitializeComponent();
            Content = _stackLayout;

            _stackLayout.Children.Add(_progressBar);
        }

        /// <summary>
        /// Runs for every navigation the WebView starts, including links followed inside it.
        /// </summary>
        public void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            _progressBar.IsVisible = true;
        }

        public void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            _progressBar.IsVisible = false;
        }

        public async void OnNavigatingTo(INavigationParameters parameters)
        {
            try
            {
                titleLabel.Text = (string)parameters["title"] ?? "";
                // Because this is awaited, the WebView is created only after the 900 ms animation
                // to 0.9 finishes.
                await _progressBar.ProgressTo(0.9, 900, Easing.SpringIn);

                var url = (string)parameters["url"];

                var browser = new WebView
                {
                    Source = url,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                browser.Navigating += OnNavigating;
                browser.Navigated += OnNavigated;

                // It is added after the progress bar, so the page sits below it; each call to this
                // method appends another WebView.
                _stackLayout.Children.Add(browser);
            }
            catch (Exception ex)
            {
                // Exceptions are printed and not rethrown; an async void method has no caller that
                // could observe them.
                ex.Print();
            }
        }
    }
}
