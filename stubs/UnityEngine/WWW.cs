// Stand-in for Unity's WWW. Not Unity: real HTTP with HttpClient, to this machine only (127.0.0.1,
// localhost); any other host answers with an error, as a device without connection would. As frames
// are simulated, a request is done by the first time the game looks at it: that frame waits for
// the answer.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<(byte[] body, string error)> _task;
        private readonly int _frame = Time.frameCount;

        public WWW(string url)
        {
            this.url = url;
            _task = Fetch(url);
        }

        public string url { get; }
        public bool isDone { get { if (Time.frameCount == _frame) return false; _task.Wait(TimeSpan.FromSeconds(15)); return _task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? _task.Result.error : null; } }
        public byte[] bytes { get { return isDone ? _task.Result.body ?? new byte[0] : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

        private static async Task<(byte[], string)> Fetch(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !(uri.Scheme == "http" || uri.Scheme == "https"))
                return (null, "Not an http address");
            if (!(uri.IsLoopback || uri.Host == "localhost"))
                return (null, "No connection to " + uri.Host);
            try
            {
                using (var response = await Client.GetAsync(uri).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception ex) { return (null, ex.Message); }
        }
    }
}
