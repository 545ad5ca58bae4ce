/*
 * Converts streams and files to bytes or Base64 text.
 */
using MelriTix.Core.Services;
using System;
using System.IO;
using Xamarin.Forms;

namespace MelriTix.Core.Helpers
{
    public class IOHelper
    {
        /// <summary>
        /// Copies the stream in 16 KB chunks until Read returns 0, starting from its current
        /// position.
        /// </summary>
        public static byte[] ConvertStreamToByteAr(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns null for a blank path or if loading or encoding throws, so callers must check
        /// for null.
        /// </summary>
        public static string ConvertPathToBase64String(string input)
        {
            string result = null;
            // The file manager comes from the platform's DependencyService registration.
            IFileManager fileManager = DependencyService.Get<IFileManager>();
            if (!string.IsNullOrWhiteSpace(input))
            {
                try
                {
                    byte[] byteArray = fileManager.LoadFileToBufer(input, false);
                    result = System.Convert.ToBase64String(byteArray);
                    // Drops the buffer reference before forcing a collection, so the large array
                    // can be reclaimed right away.
                    byteArray = null;
                    GC.Collect();
                }
                catch (Exception) { }
              
            }
            return result;
        }
    }
}
