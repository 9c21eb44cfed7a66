// Stands in for the hosts the app talks to: the configuration host (version and configuration files),
// the notification server (/noti/getnoti.ashx) and the paper and image hosts, all served from one data
// folder on 127.0.0.1. It is the device's HTTP proxy too, so any host the code or the data names reaches it.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Stubs
{
    public static class StubServer
    {
        // Starts the server on a free loopback port and returns its address, such as http://127.0.0.1:41234/.
        public static Uri Start(string dataFolder)
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Logging.ClearProviders();
            WebApplication app = builder.Build();

            app.MapGet("/noti/getnoti.ashx", (int notiid, string pack) =>
            {
                var rows = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "notifications.json"))).AsArray();
                return Results.Text(new JsonArray(rows.Where(r => (int)r["NotiID"] > notiid).Select(r => r.DeepClone()).ToArray()).ToJsonString(), "application/json");
            });
            app.MapGet("/{**path}", async (HttpContext context) =>
            {
                string file = Path.Combine(dataFolder, context.Request.Path.Value.TrimStart('/'));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                context.Response.ContentType = new FileExtensionContentTypeProvider().TryGetContentType(file, out string type) ? type : "text/plain";
                await context.Response.SendFileAsync(file);
            });
            app.StartAsync().GetAwaiter().GetResult();
            return new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/");
        }
    }
}
