// Stand-in for PubnubApi's configuration, results, statuses and callbacks.
using System;

namespace PubnubApi
{
    public enum PNLogVerbosity
    {
        NONE,
        BODY
    }

    public class PNConfiguration
    {
        public string PublishKey { get; set; }
        public string SubscribeKey { get; set; }
        public PNLogVerbosity LogVerbosity { get; set; }
        public string Uuid { get; set; }
    }

    public enum PNStatusCategory
    {
        PNUnknownCategory,
        PNConnectedCategory
    }

    /// <summary>How an operation went: an error, or what happened (e.g. connected).</summary>
    public class PNStatus
    {
        public bool Error { get; set; }
        public PNStatusCategory Category { get; set; }
    }

    public class PNPublishResult
    {
    }

    public class PNMessageResult<T>
    {
        public T Message { get; set; }
    }

    public class PNPresenceEventResult
    {
    }

    /// <summary>Receives the outcome of an operation.</summary>
    public abstract class PNCallback<T>
    {
        public abstract void OnResponse(T result, PNStatus status);
    }

    public class PNPublishResultExt : PNCallback<PNPublishResult>
    {
        private readonly Action<PNPublishResult, PNStatus> _callback;

        public PNPublishResultExt(Action<PNPublishResult, PNStatus> callback)
        {
            _callback = callback;
        }

        public override void OnResponse(PNPublishResult result, PNStatus status) => _callback(result, status);
    }

    /// <summary>Receives what arrives on subscribed channels: messages, presence events and statuses.</summary>
    public abstract class SubscribeCallback
    {
        public abstract void Message(Pubnub pubnub, PNMessageResult<object> message);
        public abstract void Presence(Pubnub pubnub, PNPresenceEventResult presence);
        public abstract void Status(Pubnub pubnub, PNStatus status);
    }

    public class SubscribeCallbackExt : SubscribeCallback
    {
        private readonly Action<Pubnub, PNMessageResult<object>> _message;
        private readonly Action<Pubnub, PNPresenceEventResult> _presence;
        private readonly Action<Pubnub, PNStatus> _status;

        public SubscribeCallbackExt(Action<Pubnub, PNMessageResult<object>> messageCallback,
            Action<Pubnub, PNPresenceEventResult> presenceCallback, Action<Pubnub, PNStatus> statusCallback)
        {
            _message = messageCallback;
            _presence = presenceCallback;
            _status = statusCallback;
        }

        public override void Message(Pubnub pubnub, PNMessageResult<object> message) => _message?.Invoke(pubnub, message);
        public override void Presence(Pubnub pubnub, PNPresenceEventResult presence) => _presence?.Invoke(pubnub, presence);
        public override void Status(Pubnub pubnub, PNStatus status) => _status?.Invoke(pubnub, status);
    }

    public interface IJsonPluggableLibrary
    {
        T DeserializeToObject<T>(string jsonString);
    }
}
