/*
 * Plain settable model with a name, description, integer OS type, version string, sender ID and
 * store URL; nothing is set by the constructor.
 */
namespace MelriTix.Core.Models
{
    public class AppUpdate
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int OsType { get; set; }
        public string VersionNo { get; set; }
        public string GoogleSenderID { get; set; }
        public string AppStoreUrl { get; set; }

        public AppUpdate()
        {
        }
    }
}
