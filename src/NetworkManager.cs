using System;
using System.Net.Http;
using System.Threading.Tasks;

// Where the player is: the caller's address, then its country code, from the game's server
// (runs reach it through http_proxy). A failed lookup gives string.Empty.
public static class NetworkManager
{
    private const string Host = "http://203.0.113.10/";
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    public static Task<string> GetIP()
    {
        return Get(Host + "ip");
    }

    public static async Task<string> GetLocationCode(string ip)
    {
        if (string.IsNullOrEmpty(ip)) return string.Empty;
        return await Get(Host + "country?ip=" + Uri.EscapeDataString(ip));
    }

    private static async Task<string> Get(string url)
    {
        try { return (await client.GetStringAsync(url).ConfigureAwait(false)).Trim(); }
        catch (Exception) { return string.Empty; }
    }
}
