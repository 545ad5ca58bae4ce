// Stand-in for Xamarin.Forms.Maps' Pin: a place marked on a map.
namespace Xamarin.Forms.Maps
{
    public class Pin : Element
    {
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
    }
}
