/*
 * Downloads a URL under a file name asynchronously and returns a string.
 */
using System.Threading.Tasks;

namespace MelriTix.Core.Services
{
    public interface IDownload
    {
        Task<string> DownloadFileAsync(string url, string fileName);
    }
}
