using System;
using MvvmHelpers;
using MelriTix.Core.Extensions;
using MelriTix.Modules.Weather.Models;
using MelriTix.Modules.Weather.Options;
using MelriTix.Modules.Weather.Services;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Weather.Views
{
    public partial class WeatherForecastPage : ContentPage
    {
        /// <summary>
        /// Exceptions thrown while loading the XAML are caught and printed, so the page may still
        /// open with parts missing.
        /// </summary>
        public WeatherForecastPage()
        {
            try
            {
                InitializeComponent();
            }
            catch(Exception ex)
            {
                ex.Print();
            }
        }
    }
}
