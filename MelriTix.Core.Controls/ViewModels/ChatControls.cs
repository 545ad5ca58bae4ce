/*
 * BindableBase-derived class holding only an empty constructor, no members.
 */
using Prism.Mvvm;

namespace MelriTix.Core.Controls.ViewModels
{
    public class ChatControls : BindableBase
    {
        public ChatControls()
        {
         
        }
    }
}
