// Stand-in for the mobile app's REST API: answers the calls the engine makes, from state kept in
// memory and seeded from seed.json. Start: dotnet run --project stubs/AppApiStandIn -- http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace AppApiStandIn
{
    public class AppApi
    {
        private static readonly JsonNodeOptions CaseInsensitive = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// The seed as changed since: apiKey, defaultLanguage, channels, and users with their channels.
        /// </summary>
        public JsonObject State { get; }

        /// <summary>
        /// News items by id, as last sent, and uploaded images by id.
        /// </summary>
        public Dictionary<string, JsonNode> News { get; } = new Dictionary<string, JsonNode>();
        public Dictionary<string, byte[]> Images { get; } = new Dictionary<string, byte[]>();

        public AppApi(string seedFile)
        {
            State = JsonNode.Parse(File.ReadAllText(seedFile), CaseInsensitive).AsObject();
        }

        public static void Main(string[] args)
        {
            new AppApi(Path.Combine(AppContext.BaseDirectory, "seed.json")).Build(args[0]).Run();
        }

        public JsonObject User(string key, string value) =>
            State["users"].AsArray().FirstOrDefault(u => (string)u[key] == value)?.AsObject();

        public WebApplication Build(string url)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();

            app.Use(async (context, next) =>
            {
                if (context.Request.Headers.Authorization != "Bearer " + (string)State["apiKey"])
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next(context);
            });

            app.MapGet("/api/v1/subscriptions/current/channels", () => Results.Json(State["channels"]));

            app.MapGet("/api/v1/users/{upn}/info", (string upn) =>
            {
                var user = User("upn", upn);
                return user == null
                    ? Results.NotFound()
                    : Results.Json(new JsonObject { ["id"] = user["id"].DeepClone(), ["displayName"] = user["displayName"].DeepClone() });
            });

            app.MapGet("/api/v1/users/current", (HttpRequest request) =>
            {
                var user = User("id", request.Headers["X-Condense-ImpersonateUser"]);
                return user == null ? Results.NotFound() : Results.Json(user);
            });

            app.MapPut("/api/v1/users/current/channels", async (HttpRequest request) =>
            {
                var user = User("id", request.Headers["X-Condense-ImpersonateUser"]);
                if (user == null) return Results.NotFound();
                user["channels"] = await ReadBody(request);
                Console.WriteLine($"user {user["id"]} now subscribes to: " +
                                  string.Join(", ", user["channels"].AsArray().Select(c => (string)c["name"])));
                return Results.Ok();
            });

            app.MapGet("/api/v1/subscriptions/current", () =>
                Results.Json(new JsonObject { ["defaultLanguage"] = State["defaultLanguage"].DeepClone() }));

            app.MapPost("/api/v1/news", async (HttpRequest request) =>
            {
                var id = Guid.NewGuid().ToString();
                var item = await ReadBody(request);
                item["id"] = id;
                News[id] = item;
                Console.WriteLine($"news {id} created in group {item["groupId"]}");
                return Results.Json(item);
            });

            app.MapPut("/api/v1/editor/news/{id}", async (string id, HttpRequest request) =>
            {
                if (!News.ContainsKey(id)) return Results.NotFound();
                var item = await ReadBody(request);
                item["id"] = id;
                News[id] = item;
                Console.WriteLine($"news {id} updated, banner image {item["bannerInfo"]?["imageId"]}");
                return Results.Json(item);
            });

            app.MapDelete("/api/v1/editor/news/{id}", (string id) =>
            {
                if (!News.Remove(id)) return Results.NotFound();
                Console.WriteLine($"news {id} deleted");
                return Results.Ok();
            });

            app.MapPost("/api/v1/images", async (HttpRequest request) =>
            {
                var file = (await request.ReadFormAsync()).Files[0];
                var image = new MemoryStream();
                await file.CopyToAsync(image);
                var id = Guid.NewGuid().ToString();
                Images[id] = image.ToArray();
                Console.WriteLine($"image {id} uploaded: {file.FileName}, {image.Length} bytes");
                return Results.Json(new JsonObject { ["id"] = id });
            });

            return app;
        }

        private static async Task<JsonNode> ReadBody(HttpRequest request) =>
            JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync(), CaseInsensitive);
    }
}
