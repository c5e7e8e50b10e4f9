// Stand-in for the game's HTTP servers: more-games lists and icons, IP echo, country lookup.
// Reached as an HTTP proxy (http_proxy), so it answers by the request path whatever host the URL names:
//   /ip             -> the caller's address
//   /country?ip=A   -> two-letter code of A from ranges.txt ("startIP endIP CC" lines), ZZ when unlisted
//   anything else   -> the file under www/ (404 when missing)
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5055");
var app = builder.Build();

string dir = AppContext.BaseDirectory, www = Path.Combine(dir, "www") + Path.DirectorySeparatorChar;
var ranges = File.ReadAllLines(Path.Combine(dir, "ranges.txt"))
    .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    .Where(f => f.Length == 3 && !f[0].StartsWith("#"))
    .Select(f => (lo: Num(f[0]), hi: Num(f[1]), cc: f[2])).ToArray();

app.MapGet("/ip", (HttpContext c) => (c.Connection.RemoteIpAddress?.MapToIPv4().ToString() ?? "") + "\n");
app.MapGet("/country", (string ip) =>
{
    long n = Num(ip ?? "");
    return (ranges.FirstOrDefault(r => r.lo <= n && n <= r.hi).cc ?? "ZZ") + "\n";
});
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(www) });
app.Run();

// IPv4 dotted address as a number, -1 when not one.
static long Num(string s) =>
    IPAddress.TryParse(s, out var a) && a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
        ? a.GetAddressBytes().Aggregate(0L, (n, b) => n * 256 + b) : -1;
