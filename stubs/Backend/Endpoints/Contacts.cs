// The backend stand-in, contacts part (005 ContactsService): the contact list (speakers, sponsors
// ContactFlags 1, nominees 2, break-away sessions 4), the employee search, the users (attendees)
// and colleague connections.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class ContactsEndpoints
    {
        public sealed class Contact
        {
            public Guid Id { get; set; }
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }
            public string Department { get; set; }
            public int ListingIndex { get; set; }
            public string Email { get; set; }
            public string CellPhoneNumber { get; set; }
            public string OfficeNumber { get; set; }
            public string TelephoneNumber { get; set; }
            public string WhatsApp { get; set; }
            public long? PictureId { get; set; }
            public string Location { get; set; }
            public int? ContactFlags { get; set; }
            public string FacebookHandle { get; set; }
            public string LinkedInHandle { get; set; }
            public string GooglePlusHandle { get; set; }
            public string TwitterHandle { get; set; }
            public bool InactiveFlag { get; set; }
        }

        private static object Out(HttpRequest request, Contact c) => new
        {
            c.Id,
            c.Firstname,
            c.Lastname,
            FullName = ((c.Firstname ?? "") + " " + (c.Lastname ?? "")).Trim(),
            c.Title,
            c.Description,
            c.Department,
            c.ListingIndex,
            c.Email,
            c.CellPhoneNumber,
            c.OfficeNumber,
            c.TelephoneNumber,
            c.WhatsApp,
            PictureUrl = Store.FileUrl(request, c.PictureId),
            c.Location,
            c.ContactFlags,
            c.FacebookHandle,
            c.LinkedInHandle,
            c.GooglePlusHandle,
            c.TwitterHandle,
            c.InactiveFlag
        };

        /// <summary>A user as the app's Core.Models.UserModel.</summary>
        public static object UserModel(HttpRequest request, User u) => new
        {
            u.Id,
            u.Firstname,
            u.Lastname,
            u.FullName,
            u.Email,
            u.MobileNumber,
            Occupation = u.Position,
            u.Location,
            ImageUrl = Store.FileUrl(request, u.ImageId),
            u.InactiveFlag
        };

        public static void Map(WebApplication app, Store store)
        {
            var contacts = store.Section<List<Contact>>("contacts") ?? new List<Contact>();
            var api = store.RequireToken(app.MapGroup(""));

            // Every contact, inactive ones flagged (the app drops them).
            api.MapGet("/api/ContactApi/GetAll", (HttpContext context) =>
                Store.Ok(contacts.OrderBy(c => c.ListingIndex).Select(c => Out(context.Request, c))));

            // Active contacts whose name, title, department or e-mail holds the term.
            api.MapGet("/api/ContactApi/GetEmployeeList", (HttpContext context) =>
            {
                var term = Store.Query(context, "term") ?? "";
                return Store.Ok(contacts
                    .Where(c => !c.InactiveFlag && Store.Holds(term, c.Firstname + " " + c.Lastname, c.Title, c.Department, c.Email))
                    .OrderBy(c => c.ListingIndex)
                    .Select(c => Out(context.Request, c)));
            });

            // The active users (attendees).
            api.MapGet("/api/v2/users", (HttpContext context) =>
            {
                lock (store.Lock)
                    return Store.Ok(new
                    {
                        meta = Store.Meta("200", "OK"),
                        data = store.Users.Where(u => !u.InactiveFlag).Select(u => UserModel(context.Request, u)).ToList()
                    });
            });

            // The signed-in user's connections.
            api.MapGet("/api/v2/users/{id:long}/connections", (HttpContext context, long id) =>
            {
                var me = Store.Me(context);
                if (id != me.Id)
                    return Store.Error(403, "Only your own connections can be read");
                lock (store.Lock)
                    return Store.Ok(new
                    {
                        meta = Store.Meta("200", "OK"),
                        data = me.Connections.Select(store.FindUser).Where(u => u != null && !u.InactiveFlag)
                            .Select(u => UserModel(context.Request, u)).ToList()
                    });
            });

            // Connects the signed-in user and this user, both ways.
            api.MapPost("/api/v2/users/connect/{userId:long}", (HttpContext context, long userId) =>
            {
                var me = Store.Me(context);
                lock (store.Lock)
                {
                    var other = store.FindUser(userId);
                    if (other == null || other.InactiveFlag)
                        return Store.Error(404, "No user " + userId);
                    if (other.Id == me.Id)
                        return Store.Error(400, "You cannot connect to yourself");
                    if (!me.Connections.Contains(other.Id)) me.Connections.Add(other.Id);
                    if (!other.Connections.Contains(me.Id)) other.Connections.Add(me.Id);
                    return Store.Ok(new { meta = Store.Meta("200", "Connected to " + other.FullName), data = UserModel(context.Request, other) });
                }
            });
        }
    }
}
