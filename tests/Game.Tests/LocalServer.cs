/*
 * Runs a loopback HTTP server for tests: the constructor binds an HttpListener to a port from
 * FreePort, publishes its base URL in GAME_SERVER_URL, and serves on a background task until
 * Dispose stops the listener. Each request is logged into requests, then answered with the
 * responder's status and bytes for its path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Game.Tests
{
    /// <summary>A server on this machine that answers every request with the responder's status and body.</summary>
    sealed class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> requests = new List<string>();

        public LocalServer(Func<string, (int status, byte[] body)> respond)
        {
            int port = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Set without the trailing slash that the listener prefix needs.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // Dispose's Stop makes GetContext throw, which ends the loop and with it the
                    // task.
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    // Entries are added under a lock on the list itself, so a reader taking the
                    // same lock sees whole entries.
                    lock (requests) requests.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " " + body);
                    // The responder gets only the path, without the query that the log keeps.
                    var (status, answer) = respond(ctx.Request.Url.AbsolutePath);
                    ctx.Response.StatusCode = status;
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                }
            });
        }

        public void Dispose() { listener.Stop(); }

        /// <summary>A port of this machine that nothing listens on.</summary>
        public static int FreePort()
        {
            // Port 0 lets the OS assign a free loopback port, read back from LocalEndpoint before
            // the probe is closed.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
