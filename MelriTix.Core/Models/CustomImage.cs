namespace MelriTix.Core.Models
{
    /// <summary>
    /// A photo read into memory, with the path of its file.
    /// </summary>
    public class CustomImage
    {
        public byte[] ImageByte { get; set; }
        public string ImagePath { get; set; }
    }
}
