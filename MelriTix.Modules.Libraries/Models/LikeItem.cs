
namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Like item
    /// </summary>
    public  class LikeItem 
    {
        /// <summary>
        /// Gets or sets the owner identifier.
        /// </summary>
        /// <value>
        /// The owner identifier.
        /// </value>
        public string OwnerId { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int? Count { get; set; }
    }
}
