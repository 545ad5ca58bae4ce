/*
 * Supplies one base URL string through a single Get call.
 */
namespace MelriTix.Core.Interfaces
{
    public interface IBaseUrl
    {
        string Get();
    }
}
