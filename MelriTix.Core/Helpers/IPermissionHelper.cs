/*
 * Requests permissions, either all of them or a given set of names, and checks one by name.
 */
namespace MelriTix.Core.Helpers
{
	public interface IPermissionHelper
    {
        void RequesAllPermission();
        void RequestSpecificPermission(string[] permission);
        bool IsPermissionGranted(string permission);
    }
}
