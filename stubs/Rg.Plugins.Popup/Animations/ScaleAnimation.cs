// Stands in for Rg.Plugins.Popup's Rg.Plugins.Popup.Animations: IPopupAnimation and ScaleAnimation
// with the settings the app's XAML gives (nothing is drawn here, so they are only held).
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>Where the popup comes in from and goes out to.</summary>
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }

    public interface IPopupAnimation
    {
    }

    /// <summary>Scales the popup from ScaleIn to full size on the way in and to ScaleOut on the way out.</summary>
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; }

        public double ScaleOut { get; set; }

        public uint DurationIn { get; set; }

        public uint DurationOut { get; set; }

        public Easing EasingIn { get; set; }

        public Easing EasingOut { get; set; }

        public bool HasBackgroundAnimation { get; set; }
    }
}
