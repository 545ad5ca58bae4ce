	/*
	 * Asynchronously shows sharing for a title, a message and a file path.
	 */
	using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelriTix.Core.Interfaces
{
    public interface IShare
	{
	    Task Show(string title, string message, string filePath);
	}
}
