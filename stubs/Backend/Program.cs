// The backend stand-in: one minimal-API program serving every endpoint the app's services call
// (its backend at BackendUrl and the other named hosts: users-api.example, chat-messages.example,
// backend-discovery.example, backend.example and the weather service dataservice.accuweather.com),
// on 127.0.0.1, from the seed file data.json, keeping changes in memory.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using RenvaNo.Backend.Endpoints;

namespace RenvaNo.Backend
{
    public static class BackendServer
    {
        /// <summary>When set, each request is written to the console (the program sets it).</summary>
        public static bool LogRequests { get; set; }

        /// <summary>
        /// Builds the backend from the seed file (default: data.json beside the program), maps every
        /// endpoint, starts listening on <paramref name="url"/> (port 0 picks a free port; read the
        /// bound address from Urls) and returns the running app; StopAsync ends it.
        /// </summary>
        public static WebApplication Start(string url = "http://127.0.0.1:5080", string dataFile = null)
        {
            var store = Store.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ContentRootPath = AppContext.BaseDirectory,
                // No file watchers: tests start many backends in one process.
                Args = new[] { "--hostBuilder:reloadConfigOnChange=false" },
                ApplicationName = typeof(BackendServer).Assembly.GetName().Name
            });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);

            var app = builder.Build();
            app.Use(NormalisePath);
            if (LogRequests)
            {
                app.Use(async (context, next) =>
                {
                    await next();
                    Console.WriteLine($"{context.Request.Method} {context.Request.Host}{context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
                });
            }
            app.UseRouting();

            UserProfileEndpoints.Map(app, store);
            HomeEndpoints.Map(app, store);
            ContactsEndpoints.Map(app, store);
            EventsEndpoints.Map(app, store);
            FacilitiesEndpoints.Map(app, store);
            InboxEndpoints.Map(app, store);
            LibrariesEndpoints.Map(app, store);
            WeatherEndpoints.Map(app, store);
            ChatEndpoints.Map(app, store);
            FilesEndpoints.Map(app, store);
            app.MapFallback((HttpContext context) =>
                Store.Error(404, $"No endpoint {context.Request.Method} {context.Request.Path}"));

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// Paths as the app builds them: repeated slashes ("…example//api/…") are one, and a query
        /// written into the method name and escaped ("dropdown%3Fname=…") is a query.
        /// </summary>
        private static Task NormalisePath(HttpContext context, Func<Task> next)
        {
            var path = context.Request.Path.Value ?? "/";
            var mark = path.IndexOf('?');
            if (mark >= 0)
            {
                var extra = path.Substring(mark + 1);
                path = path.Substring(0, mark);
                var query = context.Request.QueryString.Value;
                context.Request.QueryString = new QueryString(string.IsNullOrEmpty(query) ? "?" + extra : query + "&" + extra);
            }
            context.Request.Path = Regex.Replace(path, "/{2,}", "/");
            return next();
        }

        /// <summary>Runs the backend: --urls http://127.0.0.1:5080 (default), --data path/to/data.json.</summary>
        public static void Main(string[] args)
        {
            string Arg(string name) =>
                args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();

            LogRequests = true;
            var app = Start(Arg("--urls") ?? "http://127.0.0.1:5080", Arg("--data"));
            Console.WriteLine("Backend stand-in listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }
}
