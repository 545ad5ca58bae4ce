/*
 * Picks a bubble layout for each chat message. A message counts as outgoing when its sender equals
 * the signed-in user's mobile number, and as incoming otherwise.
 */
using MelriTix.Core.Settings;
using MelriTix.Modules.Chat.Models;
using MelriTix.Modules.Chat.Views.Cells;
using Xamarin.Forms;

namespace MelriTix.Modules.Chat.Selectors
{
    public class MessageViewCellSelect : DataTemplateSelector
    {
        private DataTemplate incomingDataTemplate;
        private DataTemplate outgoingDataTemplate;

        public MessageViewCellSelect()
        {
            // Both templates are built once here and reused for every item, so selection allocates
            // nothing.
            incomingDataTemplate = new DataTemplate(typeof(IncomingMessageViewCell));
            outgoingDataTemplate = new DataTemplate(typeof(OutgoingMessageViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is Message model)) return null;

            // A message with no recipient, or an item that is not a Message, gets no template.
            if (model.To == null) return null;

            // If no user info is stored this is null, so only a message whose From is also null
            // counts as outgoing.
            var user = LorverelSettings.GetUserInfo()?.MobileNumber;

            return model.From == user ? outgoingDataTemplate : incomingDataTemplate;
        }
    }
}
