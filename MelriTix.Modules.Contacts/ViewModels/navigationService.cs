/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace MelriTix.Modules.Contacts.ViewModels
{
    public class navigationService
    {
        public navigationService()
        {
        }
    }
}
