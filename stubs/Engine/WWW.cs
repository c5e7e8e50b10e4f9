// Stand-in for the Unity engine: WWW, an HTTP GET over HttpClient (which honours the http_proxy env var).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        volatile bool done;
        byte[] data;
        string err;

        public WWW(string url)
        {
            this.url = url;
            _ = Fetch();
        }

        public string url { get; }
        public override bool keepWaiting => !done;
        public string error => done ? err : null;
        public string text => done ? TextAsset.Utf8(data) : "";
        public Texture2D texture => Texture2D.FromPng(done ? data : null);

        // Runs off the main thread; a coroutine yielding this resumes on the first frame after it is done.
        async Task Fetch()
        {
            try
            {
                using var http = new HttpClient(); // per request, so it takes HttpClient.DefaultProxy as set now; .NET reads http_proxy into it once a process
                using HttpResponseMessage r = await http.GetAsync(url).ConfigureAwait(false);
                data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) err = $"{(int)r.StatusCode} {r.ReasonPhrase}";
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            done = true;
        }
    }
}
