/*
 * Banner entry keyed by an inherited Guid Id, holding text, a web view URI and several image
 * location fields, plus an ImageSource alongside a base64 copy.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MelriTix.Core.Models
{
	public class BannerImage : BaseModel<Guid>
	{
        public string Name { get; set; }

        public string Description { get; set; }

        public string WebViewUri { get; set; }

        public string ImageUri { get; set; }

        /// <summary>
        /// Numeric ID kept apart from the inherited Guid Id.
        /// </summary>
        public long BannerImageId { get; set; }

        public ImageSource ImageSource { get; set; }

        public string ImageBase64 { get; set; }

		public string FilePath { get; set; }
      	public string ServerImageUrl { get; set; }
    }
}
