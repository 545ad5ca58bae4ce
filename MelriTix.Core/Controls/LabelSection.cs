using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Bold label heading a section of a card.
    /// </summary>
    public class LabelSection : Label
    {
        public LabelSection()
        {
            FontAttributes = FontAttributes.Bold;
        }
    }
}
