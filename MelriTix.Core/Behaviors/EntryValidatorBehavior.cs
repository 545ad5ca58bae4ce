using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MelriTix.Core.Behaviors
{
    /// <summary>
    /// Validation rules for the text of entry fields, used by the profile and registration forms.
    /// Null or blank text is never valid.
    /// </summary>
    public class EntryValidatorBehavior : Behavior<Entry>
    {
        private const string EmailRegex = @"^[\w\.\-+]+@[\w\-]+(\.[\w\-]+)+$";

        private const string NameRegex = @"^\s*\p{L}[\p{L}\s'\.\-]*$";

        private const string PhoneRegex = "^[0-9+]*$";

        /// <summary>
        /// An address such as name@example.com: letters, digits, '.', '-', '+' or '_' before the
        /// '@', and a domain with at least one dot after it; no spaces.
        /// </summary>
        public static bool IsValidEmail(string input)
        {
            return !string.IsNullOrWhiteSpace(input) && Regex.IsMatch(input, EmailRegex);
        }

        /// <summary>
        /// Starts with a letter (any script) and holds only letters, spaces, apostrophes, dots and
        /// hyphens, e.g. "Anne-Marie O'Neil".
        /// </summary>
        public static bool IsValidName(string input)
        {
            return !string.IsNullOrWhiteSpace(input) && Regex.IsMatch(input, NameRegex);
        }

        /// <summary>
        /// At least 3 characters, all digits or '+' (the same rule as the profile pages' own check).
        /// </summary>
        public static bool IsValidPhoneNumber(string input)
        {
            return !string.IsNullOrWhiteSpace(input) && input.Length >= 3 && Regex.IsMatch(input, PhoneRegex);
        }
    }
}
