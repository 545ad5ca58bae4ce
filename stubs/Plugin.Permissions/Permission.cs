// Stand-in for Plugin.Permissions.Abstractions' Permission: the device permissions an app asks for.
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location
    }
}
