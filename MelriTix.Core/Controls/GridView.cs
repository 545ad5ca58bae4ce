using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Grid for a tile of a post list; MaxColumns is the number of tiles a row holds.
    /// </summary>
    public class GridView : Grid
    {
        public static readonly BindableProperty MaxColumnsProperty = BindableProperty.Create("MaxColumns", typeof(int), typeof(GridView), 1);

        public int MaxColumns
        {
            get => (int)GetValue(MaxColumnsProperty);
            set => SetValue(MaxColumnsProperty, value);
        }
    }
}
