/*
 * Size choice for a floating action button; the default zero value is Normal.
 */
namespace MelriTix.Core.Controls
{
	public enum FloatingActionButtonSize
	{
		Normal,
		Mini
    }
}
