using System;

namespace MelriTix.Core.Enum
{
    /// <summary>
    /// Which sidebar area a menu item belongs to; Main, the home grid, is the default for
    /// ISheshaModule.GetMenuItems.
    /// </summary>
    public enum SidebarSectionType
    {
        Menu = 0,
        Main = 1,
        FooterMenu = 2
    }
}
