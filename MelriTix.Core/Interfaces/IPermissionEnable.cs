/*
 * Reports as a bool whether storage access is enabled.
 */
namespace MelriTix.Core.Interfaces
{
    public interface IPermissionEnable
    {
        bool AccessStorageEnabled();
    }
}
