/*
 * Town with a name and a parent id; the item type of the towns list.
 */
using MelriTix.Core.Models;

namespace MelriTix.Modules.UserProfile.Models
{
    public class Town: BaseModel<long>
    {
        public string Name { get; set; }
        public long ParentId { get; set; }
    }
}
