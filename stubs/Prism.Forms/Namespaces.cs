// Stands in for Prism.Forms namespaces that the app imports without using any member of them
// (Prism.Services, Prism.Events, Prism.Logging, Prism.Behaviors): a namespace exists only through a type.
namespace Prism.Services
{
    internal static class NamespaceMarker { }
}

namespace Prism.Events
{
    internal static class NamespaceMarker { }
}

namespace Prism.Logging
{
    internal static class NamespaceMarker { }
}

namespace Prism.Behaviors
{
    internal static class NamespaceMarker { }
}
