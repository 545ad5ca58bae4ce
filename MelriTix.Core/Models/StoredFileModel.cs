using System;

namespace MelriTix.Core.Models
{
    /// <summary>
    /// A file stored on the backend, such as a notification's attachment.
    /// </summary>
    public class StoredFileModel
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
    }
}
