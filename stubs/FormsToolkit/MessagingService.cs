// Stand-in for FormsToolkit's MessagingService and IMessagingService: in-process messages by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FormsToolkit
{
    public interface IMessagingService
    {
        void Subscribe(string message, Action<IMessagingService> callback);
        void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback);
        void SendMessage(string message);
        void SendMessage<TArgs>(string message, TArgs args);
        void Unsubscribe(string message);
        void Unsubscribe<TArgs>(string message);
    }

    /// <summary>
    /// Delivers each message, at once and on the sender's thread, to every callback subscribed to
    /// its name with the same argument type (none for SendMessage(string)). Subscriptions add up;
    /// Unsubscribe drops all of a name's, Unsubscribe&lt;TArgs&gt; those with that argument type.
    /// </summary>
    public class MessagingService : IMessagingService
    {
        private readonly object _lock = new object();
        private readonly List<(string Message, Type Args, Action<object> Callback)> _subscriptions =
            new List<(string, Type, Action<object>)>();

        public static IMessagingService Current { get; } = new MessagingService();

        public void Subscribe(string message, Action<IMessagingService> callback)
        {
            lock (_lock) _subscriptions.Add((message, null, _ => callback(this)));
        }

        public void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback)
        {
            lock (_lock) _subscriptions.Add((message, typeof(TArgs), args => callback(this, (TArgs)args)));
        }

        public void SendMessage(string message) => Send(message, null, null);

        public void SendMessage<TArgs>(string message, TArgs args) => Send(message, typeof(TArgs), args);

        private void Send(string message, Type argsType, object args)
        {
            List<Action<object>> callbacks;
            lock (_lock) callbacks = _subscriptions.Where(s => s.Message == message && s.Args == argsType).Select(s => s.Callback).ToList();
            foreach (var callback in callbacks) callback(args);
        }

        public void Unsubscribe(string message)
        {
            lock (_lock) _subscriptions.RemoveAll(s => s.Message == message);
        }

        public void Unsubscribe<TArgs>(string message)
        {
            lock (_lock) _subscriptions.RemoveAll(s => s.Message == message && s.Args == typeof(TArgs));
        }
    }
}
