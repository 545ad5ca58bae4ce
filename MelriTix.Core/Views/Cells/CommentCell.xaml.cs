using Xamarin.Forms;

namespace MelriTix.Core.Views.Cells
{
    /// <summary>
    /// One comment (Models.Comment) in a list: who posted it, its text and when.
    /// </summary>
    public partial class CommentCell : ContentView
    {
        public CommentCell()
        {
            InitializeComponent();
        }
    }
}
