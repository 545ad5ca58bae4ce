/*
 * Describes how a menu button looks and where it leads: an optional icon char, a title, a
 * drill-down page, a badge source, and shape, size and colour settings, with colours given both as
 * strings and as Xamarin.Forms Color values.
 */
using MelriTix.Core.Controls;
using Xamarin.Forms;

namespace MelriTix.Core.Options
{
    public interface IMenuBaseOptions
    {
        char? Icon { get; set; }
        string Title { get; set; }
        string DrillDownPage { get; set; }
        /// <summary>
        /// Read-only and nullable; only BadgeBindingKey is settable here.
        /// </summary>
        int? BadgeBinding { get; }
        string BadgeBindingKey { get; set; }
        string ButtonColor { get; set; }
        string ButtonBorderColor { get; set; }
        string ButtonBadgeColor { get; set; }
        double CircleHeight { get; set; }
        double TextSize { get; set; }
        double FontIconSize { get; set; }
        double StrokeWidth { get; set; }
        ShapeType ShapeType { get; set; }
        Color BackgroundColor { get; set; }
        double CornerRadius { get; set; }
        Color FontIconColor { get; set; }
        Color StrokeColor { get; set; }
        Color BadgeBoxColor { get; set; }
        Color LabelTextColor { get; set; }
    }
}
