// Stand-in for Microsoft.AppCenter.Push's Push: the push service, named when App Center starts.
namespace Microsoft.AppCenter.Push
{
    public class Push
    {
    }
}
