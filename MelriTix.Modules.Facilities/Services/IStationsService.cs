using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriTix.Core.Data;
using MelriTix.Core.Models;
using MelriTix.Modules.Facilities.Models;

namespace MelriTix.Modules.Facilities.Services
{
    public interface IStationsService : IDataService<Station>
    {
        /// <summary>
        /// Active stations by distance; kept per type for when the phone is offline.
        /// </summary>
        Task<IEnumerable<Station>> GetCurrentFacilityListAsync(int type = 1);
        IObservable<IEnumerable<Station>> GetFacilityList(int type = 1);
        Task<List<Station>> SearchStationsAsync(string term);
        /// <summary>
        /// The facility types, as a reference list.
        /// </summary>
        Task<List<ReferenceList>> FacilityReferenceList();
        /// <summary>
        /// The comments whose owner is the given entity.
        /// </summary>
        IObservable<List<Comment>> GetCommentsAsync(string facilityId);
        Task<Comment> SaveCommentAsync(Comment comment);
    }
}
