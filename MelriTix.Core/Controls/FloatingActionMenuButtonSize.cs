/*
 * Size choice for a floating action menu button; the default zero value is Normal.
 */
namespace MelriTix.Core.Controls
{
	public enum FloatingActionMenuButtonSize
	{
		Normal,
		Mini
    }
}
