namespace MelriTix.Core.ApiClient
{
    /// <summary>
    /// The backend's answer to an upload: the id of the stored file.
    /// </summary>
    public class StoredFileResult
    {
        public long FileId { get; set; }
    }
}
