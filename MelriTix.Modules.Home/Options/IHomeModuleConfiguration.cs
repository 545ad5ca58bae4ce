/*
 * Declares the home page settings that a configuration must expose, on top of the inherited base
 * page options; HomeModuleConfiguration implements it.
 */
using MelriTix.Core.Options;
using System.Collections.Generic;

namespace MelriTix.Modules.Home.Options
{
    public interface IHomeModuleConfiguration : IPageBaseOptions
    {
        string BannerImageUrl{ get; set; }
        int BannerHeight { get; set; }
        string BannerTitle { get; set; }
        string BannerDescription { get; set; }
        string CaptionTitle { get; set; }
        string CaptionDescription { get; set; }
        int MaxMenuColumns { get; set; }
        List<MenuItemOptions> ConfiguredModules { get; set; }
        List<MenuItemOptions> SideMenuOptions { get; set; }
        List<MenuItemOptions> SideMenuFooterOptions { get; set; }
        /// <summary>
        /// HomeModuleConfiguration starts this as false.
        /// </summary>
        bool ShowBannerImages { get; set; }
    }
}
