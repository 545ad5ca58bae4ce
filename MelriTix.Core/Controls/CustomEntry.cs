/*
 * An Entry subclass with an empty constructor and no added behaviour.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        { }
    }
}
