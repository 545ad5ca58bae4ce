/*
 * Holds an empty class with only a parameterless constructor.
 */
namespace MelriTix.Modules.Libraries.Views
{
    public class DebugPage
    {
        public DebugPage()
        {
        }
    }
}
