using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// The app-wide colours, sizes and styles that the module pages look up as StaticResource or
    /// DynamicResource without defining them.
    /// </summary>
    public static class GlobalResources
    {
        /// <summary>
        /// Adds the resources to Application.Current.Resources; keys already there are replaced.
        /// Call after the application's own XAML is loaded and before the first page.
        /// </summary>
        public static void Initialise()
        {
            var resources = Application.Current.Resources;

            // Colours
            resources["PrimaryColor"] = Palette.PrimaryColor;
            resources["AccentColor"] = Palette.PrimaryColor;
            resources["RedColor"] = Color.Red;
            resources["PrimaryTextColor"] = Color.FromHex("#212121");
            resources["SecondaryTextColor"] = Color.FromHex("#757575");
            resources["PageDefaultBackgroundColor"] = Color.FromHex("#ECF0F1");
            resources["ListPageGroupingTextColor"] = Color.White;
            resources["GalleryItemBackgroundColor"] = Color.White;
            resources["MainNavigation_BackgroundColor"] = Palette.PrimaryColor;

            // Sizes: the icon sizes also serve as grid column widths.
            resources["PrimaryTextSize"] = 16d;
            resources["LeftFontIconSize"] = 40d;
            resources["LeftSmallFontIconSize"] = 20d;
            resources["ListItemRightArrow"] = 25d;
            resources["SidesMargin"] = new Thickness(10, 5);
            resources["SidesPaddingUnderMenue"] = new Thickness(10, 0);

            // Styles
            resources["listEmptyListPlaceholderLabel"] = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center } }
            };
            resources["LabelRegular"] = new Style(typeof(Label));
            resources["TextBoxDisplayMode"] = "TextBoxOnly";
            resources["TextBox_V2_TextBoxOnlyStyle"] = new Style(typeof(CustomEditor));
        }
    }
}
