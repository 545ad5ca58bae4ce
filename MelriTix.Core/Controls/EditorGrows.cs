/*
 * An Editor that invalidates its measure on every text change, so layout sizes it again as the
 * text grows.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    public class EditorGrows : Editor
    {
        public EditorGrows()
        {
            this.TextChanged += OnTextChanged_Grow;
        }

        void OnTextChanged_Grow(object sender, TextChangedEventArgs e)
        {
            this.InvalidateMeasure();
        }
    }
}
