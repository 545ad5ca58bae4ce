/*
 * Implements ICoreControlsModuleConfiguration with a constructor that sets nothing.
 */
namespace MelriTix.Core.Controls.Options
{
    public class CoreControlsModuleConfiguration : ICoreControlsModuleConfiguration
    {
        public CoreControlsModuleConfiguration()
        {
        }
    }
}
