/*
 * Carries the home page settings: banner address, size and text, caption text, a menu column
 * limit, a shape, three menu item lists and a banner image switch. The constructor starts all
 * three lists empty and turns banner images off, so callers can add menu items without null
 * checks. Other values keep their type defaults until they are set.
 */
using MelriTix.Core.Controls;
using MelriTix.Core.Options;
using System.Collections.Generic;
using MelriTix.Core.Services;

namespace MelriTix.Modules.Home.Options
{
    public class HomeModuleConfiguration : IHomeModuleConfiguration
    {
        /// <summary>
        /// Starts transparent until a color is assigned.
        /// </summary>
        public Xamarin.Forms.Color BackgroundColor { get; set; } = Xamarin.Forms.Color.Transparent;

        public HomeModuleConfiguration()
        {
            SideMenuFooterOptions = new List<MenuItemOptions>();
            SideMenuOptions = new List<MenuItemOptions>();
            ConfiguredModules = new List<MenuItemOptions>();
            ShowBannerImages = false;
        }

        public string BannerImageUrl { get; set; }
        public int BannerHeight { get; set; }
        public string BannerTitle { get; set; }
        public string BannerDescription { get; set; }
        public string CaptionTitle { get; set; }
        public string CaptionDescription { get; set; }
        public int MaxMenuColumns { get; set; }
        public ShapeType ShapeType { get; set; }
        public List<MenuItemOptions> ConfiguredModules { get; set; }
        public List<MenuItemOptions> SideMenuOptions { get; set; }
        public List<MenuItemOptions> SideMenuFooterOptions { get; set; }
        public bool ShowBannerImages { get; set; }
        public string Title { get; set; }
        public string BackgroundImage { get; set; }
    }
}
