/*
 * Runs a small HTTP server on a free loopback port for one test. The constructor picks a port,
 * starts an HttpListener on it and loops on a background task. The loop hands each request to the
 * test's handler and then closes the response. Handlers use Reply to write a status and a UTF-8
 * body, and ReadBody to read the request text.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// The tests share Settings.Default (the cache folder), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalviLor.Tests
{
    /// <summary>
    /// The server of one test, on 127.0.0.1: the handler answers every request.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public TestServer(Action<HttpListenerRequest, HttpListenerResponse> handler)
        {
            // Port 0 lets the system choose a free port. The probe is stopped at once so that
            // HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // HttpListener only accepts prefixes ending in '/'.
            Endpoint = $"http://127.0.0.1:{Port}/";
            listener.Prefixes.Add(Endpoint);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        // Dispose closes the listener, which makes this wait throw. The catch then
                        // returns and ends the loop.
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // Requests are handled one at a time, in the order they arrive. Closing the
                    // response after the handler sends whatever the handler wrote.
                    handler(context.Request, context.Response);
                    context.Response.Close();
                }
            });
        }

        public int Port { get; }

        public string Endpoint { get; }

        public static void Reply(HttpListenerResponse response, int status, string body)
        {
            response.StatusCode = status;
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
