// Stand-in for PubnubApi's Pubnub client: publish/subscribe channels, here within the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using StandIn;

namespace PubnubApi
{
    /// <summary>
    /// A client of the in-process channels. A message published on a channel reaches the listeners
    /// of every client in the process subscribed to it, as JSON does (sent serialised, received
    /// parsed). Listeners and publish callbacks are called later, on the thread pool, never inside
    /// the call that caused them: so "connected" comes after Execute() returns. While the phone is
    /// offline publishing and subscribing fail with an error status.
    /// </summary>
    public class Pubnub
    {
        private static readonly object _channelsLock = new object();
        private static readonly Dictionary<string, List<Pubnub>> _channels = new Dictionary<string, List<Pubnub>>();

        private readonly object _lock = new object();
        private readonly List<SubscribeCallback> _listeners = new List<SubscribeCallback>();

        private readonly PNConfiguration _configuration;

        public Pubnub(PNConfiguration config)
        {
            _configuration = config;
        }

        public IJsonPluggableLibrary JsonPluggableLibrary { get; } = new NewtonsoftJson();

        public bool AddListener(SubscribeCallback listener)
        {
            lock (_lock) _listeners.Add(listener);
            return true;
        }

        public PublishOperation Publish() => new PublishOperation(this);

        public SubscribeOperation<T> Subscribe<T>() => new SubscribeOperation<T>(this);

        /// <summary>Calls each listener later, on the thread pool.</summary>
        private void Notify(Action<SubscribeCallback> call)
        {
            List<SubscribeCallback> listeners;
            lock (_lock) listeners = _listeners.ToList();
            foreach (var listener in listeners) Task.Run(() => call(listener));
        }

        internal void SubscribeTo(string[] channels)
        {
            var names = (channels ?? new string[0]).Where(c => !string.IsNullOrEmpty(c)).ToList();
            if (!PhoneScreen.IsOnline)
            {
                Notify(l => l.Status(this, new PNStatus { Error = true, Category = PNStatusCategory.PNUnknownCategory }));
                return;
            }
            if (names.Count == 0) return;
            lock (_channelsLock)
            {
                foreach (var name in names)
                {
                    if (!_channels.TryGetValue(name, out var subscribers)) _channels[name] = subscribers = new List<Pubnub>();
                    if (!subscribers.Contains(this)) subscribers.Add(this);
                }
            }
            Notify(l => l.Status(this, new PNStatus { Category = PNStatusCategory.PNConnectedCategory }));
        }

        internal void PublishTo(string channel, object message, PNCallback<PNPublishResult> callback)
        {
            if (!PhoneScreen.IsOnline || string.IsNullOrEmpty(channel) || message == null)
            {
                Task.Run(() => callback?.OnResponse(null, new PNStatus { Error = true, Category = PNStatusCategory.PNUnknownCategory }));
                return;
            }
            var json = JsonConvert.SerializeObject(message);
            List<Pubnub> subscribers;
            lock (_channelsLock) subscribers = _channels.TryGetValue(channel, out var list) ? list.ToList() : new List<Pubnub>();
            foreach (var subscriber in subscribers)
                subscriber.Notify(l => l.Message(subscriber, new PNMessageResult<object> { Message = JsonConvert.DeserializeObject(json) }));
            Task.Run(() => callback?.OnResponse(new PNPublishResult(), new PNStatus()));
        }

        private class NewtonsoftJson : IJsonPluggableLibrary
        {
            public T DeserializeToObject<T>(string jsonString) => JsonConvert.DeserializeObject<T>(jsonString);
        }
    }

    public class PublishOperation
    {
        private readonly Pubnub _pubnub;
        private string _channel;
        private object _message;

        internal PublishOperation(Pubnub pubnub)
        {
            _pubnub = pubnub;
        }

        public PublishOperation Channel(string channel)
        {
            _channel = channel;
            return this;
        }

        public PublishOperation Message(object message)
        {
            _message = message;
            return this;
        }

        public void Async(PNCallback<PNPublishResult> callback) => _pubnub.PublishTo(_channel, _message, callback);
    }

    public class SubscribeOperation<T>
    {
        private readonly Pubnub _pubnub;
        private string[] _channels;

        internal SubscribeOperation(Pubnub pubnub)
        {
            _pubnub = pubnub;
        }

        public SubscribeOperation<T> Channels(string[] channels)
        {
            _channels = channels;
            return this;
        }

        public void Execute() => _pubnub.SubscribeTo(_channels);
    }
}
