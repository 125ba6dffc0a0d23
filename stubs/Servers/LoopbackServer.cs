// Replacement servers: a small HTTP server on 127.0.0.1 (a free port) that the start and the tests
// run in place of the game's outside servers. Not those servers: each handler does the real work
// its replacement needs.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Servers
{
    public sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<HttpListenerRequest, (int status, string contentType, byte[] body)> _handler;

        /// <summary>The server's address, ending with a slash.</summary>
        public string Url { get; }

        public LoopbackServer(Func<HttpListenerRequest, (int status, string contentType, byte[] body)> handler)
        {
            _handler = handler;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                try
                {
                    var (status, contentType, body) = _handler(context.Request);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = contentType;
                    context.Response.ContentLength64 = body.Length;
                    await context.Response.OutputStream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
                }
                catch (Exception) { context.Response.StatusCode = 500; }
                finally { context.Response.Close(); }
            }
        }

        public void Dispose()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
        }
    }

    /// <summary>
    /// Replacement for the time server: answers any GET, in ISO 8601, with the world's clock of the
    /// run, the UTC time when it started plus the seconds the engine has run since.
    /// </summary>
    public static class TimeServer
    {
        public static LoopbackServer Start()
        {
            DateTime began = DateTime.UtcNow;
            float engineAtStart = UnityEngine.Time.realtimeSinceStartup;
            return new LoopbackServer(request => (200, "text/plain", System.Text.Encoding.UTF8.GetBytes(
                began.AddSeconds(UnityEngine.Time.realtimeSinceStartup - engineAtStart).ToString("o"))));
        }
    }
}
