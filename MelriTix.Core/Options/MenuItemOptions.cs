/*
 * Settings for one menu item: title, icon, drill-down target, badge key, visual styling, grouping
 * and visibility flags for unauthenticated users. The copy constructor first runs the default
 * constructor, which sets the badge color to a blue hex string. It then overwrites the copied
 * fields when the source is not null; a null source leaves a default item. BadgeBinding is not
 * stored: each read asks SheshaSettings for the badge value under BadgeBindingKey.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using MelriTix.Core.Settings;
using MelriTix.Core.Controls;

namespace MelriTix.Core.Options
{
    public class MenuItemOptions : IMenuBaseOptions
    {
        /// <summary>
        /// Copies most fields but not OrderIndex, IsGroup, IsExpanded or ChildItems, so a copy
        /// starts with no order, no group flag and no children.
        /// </summary>
        public MenuItemOptions(MenuItemOptions options) : this()
        {
            if (options != null)
            {
                Icon = options.Icon;
                Title = options.Title;
                DrillDownPage = options.DrillDownPage;
                BadgeBindingKey = options.BadgeBindingKey;
                ButtonColor = options.ButtonColor;
                ButtonBorderColor = options.ButtonBorderColor;
                ButtonBadgeColor = options.ButtonBadgeColor;
                CircleHeight = options.CircleHeight;
                TextSize = options.TextSize;
                StrokeWidth = options.StrokeWidth;
                ShapeType = options.ShapeType;
                BackgroundColor = options.BackgroundColor;
                CornerRadius = options.CornerRadius;
                FontIconColor = options.FontIconColor;
                FontIconSize = options.FontIconSize;
                StrokeColor = options.StrokeColor;
                BadgeBoxColor = options.BadgeBoxColor;
                LabelTextColor = options.LabelTextColor;
                IsFeaturedDrilldown = options.IsFeaturedDrilldown;
                // Only the reference is copied, so the source and the copy share one drill-down
                // object.
                FeaturedDrilldownObject = options.FeaturedDrilldownObject;
                ShowIfUnauthenticated = options.ShowIfUnauthenticated;
                ExternalAppUrl = options.ExternalAppUrl;
                OpenExternalApp = options.OpenExternalApp;
                ShowOnlyForUnauthenticated = options.ShowOnlyForUnauthenticated;
            }
        }
        public MenuItemOptions()
        {
            ButtonBadgeColor = "#3498db";
        }

        public char? Icon { get; set; }
        public string Title { get; set; }
        public string DrillDownPage { get; set; }
        /// <summary>
        /// Recomputed on every read, so it always reflects the current value stored for
        /// BadgeBindingKey and needs no copying.
        /// </summary>
        public int? BadgeBinding => SheshaSettings.GetNotificationBadge(BadgeBindingKey);
        public string BadgeBindingKey { get; set; }

        public string ButtonColor { get; set; }
        public string ButtonBorderColor { get; set; }
        public string ButtonBadgeColor { get; set; }
        public double CircleHeight { get; set; }
        public double TextSize { get; set; }
        public double StrokeWidth { get; set; }
        public ShapeType ShapeType { get; set; }
        public Color BackgroundColor { get; set; }
        public double CornerRadius { get; set; }
        public Color FontIconColor { get; set; }
        public double FontIconSize { get; set; }
        public Color StrokeColor { get; set; }
        public Color BadgeBoxColor { get; set; }
        public Color LabelTextColor { get; set; }
        public int? OrderIndex { get; set; }
        public bool IsGroup { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>
        /// Null until assigned, including on copies, so code that walks a group's children must
        /// handle null.
        /// </summary>
        public IEnumerable<MenuItemOptions> ChildItems { get; set; }
        public bool IsFeaturedDrilldown { get; set; }
        public object FeaturedDrilldownObject { get; set; }
        public bool ShowIfUnauthenticated { get; set; }
        public bool ShowOnlyForUnauthenticated { get; set; }
        public bool OpenExternalApp { get; set; }
        public string ExternalAppUrl { get; set; }
    }
}
