/*
 * Event data service contract that adds RSVP saving and lookup by event id, a file URL lookup by
 * id, and visit check-in or check-out.
 */
using System;
using System.Threading.Tasks;
using MelriTix.Core.Data;
using MelriTix.Modules.Events.Models;

namespace MelriTix.Modules.Events.Services
{
    public interface IEventsService : IDataService<Event>
    {
        Task<bool> SaveRsvp(RsvpResponse rsvpResponse);
        Task<RsvpResponse> GetEventAttendanceStatus(Guid eventId);
        string GetFileUrl(string FileId);
        Task<bool> CheckInOrOut(VisitItem visit);
    }
}
