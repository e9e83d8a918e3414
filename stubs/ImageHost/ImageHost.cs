// Small working replacement for the image host that sharing uploads to: an HTTP server on 127.0.0.1
// that stores each uploaded files[] file under a new id and answers with its URL.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class ImageHost
{
    public readonly ConcurrentDictionary<string, byte[]> files = new ConcurrentDictionary<string, byte[]>();
    public string address;
    int count;

    /// <summary>Listens on a free loopback port; address is its base URL.</summary>
    public void Start()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        var app = builder.Build();
        app.MapPost("/{**path}", async (HttpRequest request) =>
        {
            var file = request.HasFormContentType ? (await request.ReadFormAsync()).Files.GetFile("files[]") : null;
            // An empty upload counts as no file: the answer then has no url.
            if (file == null || file.Length == 0)
                return Results.Text("{\"files\":[{\"error\":\"No file\"}]}", "application/json");
            var id = Interlocked.Increment(ref count).ToString();
            var bytes = new MemoryStream();
            await file.CopyToAsync(bytes);
            files[id] = bytes.ToArray();
            string host = request.Headers["X-Forwarded-Host"];
            if (string.IsNullOrEmpty(host))
                host = request.Host.Value;
            Console.WriteLine("ImageHost: stored " + id + ".png (" + file.Length + " bytes)");
            return Results.Text("{\"files\":[{\"url\":\"\\/\\/" + host + "\\/" + id + ".png\"}]}", "application/json");
        });
        app.Start();
        address = app.Urls.First();
    }
}
