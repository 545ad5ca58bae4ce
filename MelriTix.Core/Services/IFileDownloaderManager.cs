/*
 * Starts a file download and reports it through one event whose type tells error, progress, file
 * done or queue done.
 */
namespace MelriTix.Core.Services
{
    /// <summary>
    /// The percent and error code default to zero, so handlers get zero when a caller omits them.
    /// </summary>
    public delegate void DownloadEventDelegate(object sender, DownloadEventType type, long totalBytesWritten,
        int percentDownloaded = 0, int errorCode = 0);

    public interface IFileDownloaderManager
    {
        event DownloadEventDelegate DownloadEvent;
        void DownloadFile(string remoteUrl, string fileName, string token = null, string mimeType = null, bool isLocal = false, long size = 0);
    }

    /// <summary>
    /// Error is zero, so a default event type reads as Error.
    /// </summary>
    public enum DownloadEventType
    {
        Error = 0,
        Progess = 1,
        FileDownloaded = 2, 
        QueueDownloaded = 3
    }
}
