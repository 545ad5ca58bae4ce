/*
 * Exposes a settable selection flag and a settable command for selecting.
 */
using System.Windows.Input;

namespace MelriTix.Core.Controls
{
    public interface ISelectable
	{
		bool IsSelected { get; set; }
		ICommand SelectCommand { get; set; }
    }
}
