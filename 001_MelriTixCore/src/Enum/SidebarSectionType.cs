using System;

namespace MelriTix.Core.Enum
{
    /// <summary>
    /// Which sidebar area a menu item belongs to; HomeMenu is the default for
    /// ISheshaModule.GetMenuItems.
    /// </summary>
    public enum SidebarSectionType
    {
        Menu = 0,
        HomeMenu = 1,
        FooterMenu = 2
    }
}
