/*
 * Bit flags naming profile fields; combine them with | to mark several required.
 */
using System;

namespace MelriTix.Modules.UserProfile.Models
{
    [Flags]
    public enum UserProfileRequiredFiledEnum
    {
        FirstName = 0b00000001,
        LastName = 0b00000010,
        Email = 0b00000100,
        MobileNumber = 0b00001000
    }
}
