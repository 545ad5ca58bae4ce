/*
 * Declares the home data calls: fetching banners and fetching the app update record.
 */
using MelriTix.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriTix.Modules.Home.Services
{
    public interface IHomeService
    {
        Task<List<BannerImage>> GetBannerPictures();
        Task<AppUpdate> GetAppUpdate();
    }
}
