// Stands in for Rg.Plugins.Popup's root namespace, which the app imports without using a member of
// it: a namespace exists only through a type.
namespace Rg.Plugins.Popup
{
    internal static class NamespaceMarker { }
}
