/*
 * Shape choice for drawn items; zero, the default value, is Rectangle.
 */
namespace MelriTix.Core.Controls
{
    public enum ShapeType
    {
        Rectangle,
        Circle,
        CircleIndicator
    }
}
