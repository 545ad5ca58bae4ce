/*
 * Envelope pairing a Meta block with Employee data, under lower-case property names.
 */
using MelriTix.Core.Models;

namespace MelriTix.Modules.UserProfile.Models
{
    public class UserRegisterModel
    {
        public Meta meta { get; set; }
        public Employee data { get; set; }
    }
}
