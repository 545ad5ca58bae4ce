// Stand-in for Xamarin.Forms.Maps' Map: a map view. Nothing draws it; it holds the region shown.
using Xamarin.Forms;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A map view. MoveToRegion makes the region the visible one at once (as a renderer would on
    /// the next layout), raising PropertyChanged for VisibleRegion when the region differs.
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty HasZoomEnabledProperty =
            BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);

        private static readonly BindablePropertyKey VisibleRegionPropertyKey =
            BindableProperty.CreateReadOnly(nameof(VisibleRegion), typeof(MapSpan), typeof(Map), null);

        public static readonly BindableProperty VisibleRegionProperty = VisibleRegionPropertyKey.BindableProperty;

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public bool HasZoomEnabled
        {
            get => (bool)GetValue(HasZoomEnabledProperty);
            set => SetValue(HasZoomEnabledProperty, value);
        }

        /// <summary>The region on show; null until the map is first moved.</summary>
        public MapSpan VisibleRegion => (MapSpan)GetValue(VisibleRegionProperty);

        public void MoveToRegion(MapSpan mapSpan)
        {
            SetValue(VisibleRegionPropertyKey, mapSpan);
        }
    }
}
