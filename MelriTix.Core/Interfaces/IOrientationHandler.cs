/*
 * Forces the screen into landscape or portrait orientation.
 */
namespace MelriTix.Core.Interfaces
{
    public interface IOrientationHandler
    {
        void ForceLandscape();
        void ForcePortrait();
    }
}
