/*
 * Lets a page be torn down through a single Destroy call.
 */
namespace MelriTix.Core.Services
{
    public interface IDisposeablePage
    {
        void Destroy();
    }
}
