/*
 * A ListView subclass with an empty constructor and no added behaviour.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    public class CommentListView : ListView
    {
        public CommentListView()
        {
        }
    }
}
