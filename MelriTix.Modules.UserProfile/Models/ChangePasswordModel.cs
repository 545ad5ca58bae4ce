/*
 * Request body for the change-password call; ChangePassword fills both fields from an employee.
 */
namespace MelriTix.Modules.UserProfile.Models
{
    public class ChangePasswordModel
    {

            public string NewPassword { get; set; }
            public string RepeatPassword { get; set; }
     
    }
}
