/*
 * Holds one banner's name, description, web link and numeric image id, plus its image as Base64
 * text.
 */
using MelriTix.Core.Models;
using System;

namespace MelriTix.Modules.Home.Models
{
    public class BannerImage: BaseModel<Guid>
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string WebViewUri { get; set; }

        public long BannerImageId { get; set; }
        public string ImageBase64 { get; set; }
    }
}
