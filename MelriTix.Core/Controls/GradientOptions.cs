/*
 * Gradient direction choice; an unset value reads as Horizontal, the zero member.
 */
namespace MelriTix.Core.Controls
{
    public enum GradientOptions
    {
        Horizontal,
        Vertical
    }
}
