// The backend stand-in, chat part (004 ConversationService, MessageService): the chat users (on
// users-api.example, where api/v2/users has the chat's shape), the messages between users by
// mobile number (chat-messages.example) and the conversation search (BackendUrl).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class ChatEndpoints
    {
        /// <summary>The host whose api/v2/users answers the chat's user shape.</summary>
        public const string UsersHost = "users-api.example";

        public sealed class Message
        {
            public Guid Id { get; set; }
            public string From { get; set; }
            public string To { get; set; }
            public string Content { get; set; }
            public DateTime Sent { get; set; }
            public DateTime? Received { get; set; }
            public DateTime? LastUpdatedTimestamp { get; set; }
            /// <summary>Seed: when it was sent, in minutes before the backend started.</summary>
            public double MinutesAgo { get; set; }
        }

        private static object Out(Message m) => new { m.Id, m.From, m.To, m.Content, m.Sent, m.Received, m.LastUpdatedTimestamp };

        private static string Digits(string number) => new string((number ?? "").Where(char.IsDigit).ToArray());

        public static void Map(WebApplication app, Store store)
        {
            var messages = store.Section<List<Message>>("messages") ?? new List<Message>();
            foreach (var m in messages)
            {
                m.Id = m.Id == Guid.Empty ? Guid.NewGuid() : m.Id;
                m.Sent = store.Started.AddMinutes(-m.MinutesAgo);
                m.Received = m.Sent;
                m.LastUpdatedTimestamp = m.Sent;
            }
            var api = store.RequireToken(app.MapGroup(""));

            // The chat users: active users with a mobile number.
            api.MapGet("/api/v2/users", (HttpContext context) =>
            {
                lock (store.Lock)
                    return Store.Ok(new
                    {
                        meta = new { Code = "200", Message = "OK" },
                        data = store.Users.Where(u => !u.InactiveFlag && !string.IsNullOrWhiteSpace(u.MobileNumber))
                            .Select(u => new { u.MobileNumber, ProfilePictureUrl = Store.FileUrl(context.Request, u.ImageId), u.Firstname, u.Lastname })
                            .ToList()
                    });
            }).RequireHost(UsersHost);

            // The messages to or from the signed-in user's own number, oldest first.
            api.MapGet("/api/messages", (HttpContext context) =>
            {
                var me = Store.Me(context);
                var number = Store.Query(context, "Cellphone");
                if (number == null || Digits(number) != Digits(me.MobileNumber))
                    return Store.Error(403, "Only the messages of your own number can be read");
                lock (store.Lock)
                    return Store.Ok(messages.Where(m => Digits(m.From) == Digits(number) || Digits(m.To) == Digits(number)).OrderBy(m => m.Sent).Select(Out).ToList());
            });

            // A message from the signed-in user's number to any number.
            api.MapPost("/api/messages", async (HttpContext context) =>
            {
                var message = await Store.ReadBody<Message>(context);
                if (message == null || string.IsNullOrWhiteSpace(message.To) || string.IsNullOrWhiteSpace(message.Content))
                    return Store.Error(400, "To and Content are required");
                var me = Store.Me(context);
                if (Digits(message.From) != Digits(me.MobileNumber))
                    return Store.Error(403, "Messages can only be sent from your own number");
                lock (store.Lock)
                {
                    message.Id = Guid.NewGuid();
                    message.Sent = Store.Now;
                    message.Received = message.Sent;
                    message.LastUpdatedTimestamp = message.Sent;
                    message.MinutesAgo = 0;
                    messages.Add(message);
                    return Store.Ok(Out(message));
                }
            });

            // The signed-in user's conversations: each other chat user whose name or number holds
            // the term, with the latest message between the two.
            api.MapGet("/api/conversations", (HttpContext context) =>
            {
                var me = Store.Me(context);
                var term = Store.Query(context, "term");
                lock (store.Lock)
                    return Store.Ok(store.Users
                        .Where(u => u.Id != me.Id && !u.InactiveFlag && !string.IsNullOrWhiteSpace(u.MobileNumber))
                        .Where(u => term == null || Store.Holds(term, u.Firstname, u.Lastname, u.MobileNumber))
                        .Select(u =>
                        {
                            var last = messages
                                .Where(m => (Digits(m.From) == Digits(me.MobileNumber) && Digits(m.To) == Digits(u.MobileNumber)) ||
                                            (Digits(m.From) == Digits(u.MobileNumber) && Digits(m.To) == Digits(me.MobileNumber)))
                                .OrderByDescending(m => m.Sent).FirstOrDefault();
                            return new
                            {
                                Id = new Guid((int)u.Id, 0, 0, new byte[8]),
                                Image = Store.FileUrl(context.Request, u.ImageId),
                                Name = u.Firstname,
                                Surname = u.Lastname,
                                Cellphone = u.MobileNumber,
                                Message = last?.Content,
                                Sent = last?.Sent ?? default,
                                last?.Received
                            };
                        }).ToList());
            });
        }
    }
}
