// The backend stand-in, stored files shared by every part: downloads by id (StoredFile/Download,
// File/Download, fileApi/get) and the generic upload (FileApi/Upload, ApiClient.Upload).
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class FilesEndpoints
    {
        /// <summary>Stores the multipart part with this name (the app sends "image"); null when absent.</summary>
        public static async Task<StoredFile> ReadUpload(HttpContext context, Store store, string partName)
        {
            if (!context.Request.HasFormContentType)
                return null;
            var form = await context.Request.ReadFormAsync();
            var part = form.Files.GetFile(partName);
            if (part == null || part.Length == 0)
                return null;
            using (var bytes = new MemoryStream())
            {
                await part.CopyToAsync(bytes);
                return store.AddFile(part.FileName, bytes.ToArray(), Store.Me(context).Id, part.ContentType);
            }
        }

        public static void Map(WebApplication app, Store store)
        {
            // Files are public by id, as the app links them as image sources; a token that is
            // given must still be valid.
            IResult Download(HttpContext context, long id)
            {
                if (Store.TokenOf(context.Request) != null && store.UserOf(context) == null)
                    return Store.Denied();
                var file = store.GetFile(id);
                return Store.FileOr404(file, "No file " + id);
            }
            app.MapGet("/StoredFile/Download/{id:long}", Download);
            app.MapGet("/File/Download/{id:long}", Download);
            app.MapGet("/api/fileApi/get/{id:long}", Download);

            var api = store.RequireToken(app.MapGroup(""));
            api.MapPost("/api/FileApi/Upload", async (HttpContext context) =>
            {
                var file = await ReadUpload(context, store, "image");
                return file == null
                    ? Store.Error(400, "A multipart part \"image\" is required")
                    : Store.Ok(new { FileId = file.Id, file.FileName });
            });
        }
    }
}
