/*
 * Implements the OidcClient browser with an EIdentity window. InvokeAsync opens the window on the
 * UI thread through Show. For a sign-in it also listens on the loopback port for the provider's
 * redirect, answers it with a short page and returns the request path as the response URL. A
 * sign-out has no end URL, so it only waits for the page to load or for the window to be
 * cancelled. Once the listener has started, the finally block stops it on every return or
 * exception.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IdentityModel.OidcClient.Browser;
using JalviLor.Windows.Dialogs;

namespace JalviLor.DownloadUpload
{
    /// <summary>
    /// Shows the identity provider's pages in EIdentity and takes the sign-in redirect on
    /// http://127.0.0.1:Port/.
    /// </summary>
    public class SystemBrowser : IBrowser
    {
        /// <summary>
        /// Becomes the Owner of each window that Show opens; when it is null, the window has no
        /// owner.
        /// </summary>
        private readonly Window owner;

        public SystemBrowser(Window owner, int port)
        {
            this.owner = owner;
            Port = port;
        }

        public int Port { get; }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            // A sign-out has no end URL to wait for, so its window closes once its page has loaded.
            if (string.IsNullOrEmpty(options.EndUrl))
            {
                EIdentity logOut = Show(options.StartUrl, true);
                // Completes with true when the page has loaded or with false when the window's
                // token is cancelled; TrySetResult keeps whichever comes first and ignores the
                // other.
                var loaded = new TaskCompletionSource<bool>();
                logOut.browser.NavigationCompleted += (s, e) => loaded.TrySetResult(true);
                // Disposing the registration after the wait stops a later cancel of the window
                // from reaching the finished task.
                using (logOut.CancellationToken.Register(() => loaded.TrySetResult(false)))
                {
                    if (await loaded.Task)
                        Application.Current.Dispatcher.Invoke(logOut.CloseWithoutCancelation);
                }
                return new BrowserResult { ResultType = BrowserResultType.Success };
            }

            // Started before the window is shown, so the port is already listening when the
            // provider redirects; if the port is taken, Start throws before any window opens.
            var listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            try
            {
                EIdentity window = Show(options.StartUrl, false);
                // Only the first accepted connection is read; any later one is ignored.
                Task<TcpClient> redirect = listener.AcceptTcpClientAsync();
                // True means the window's own token fired, false means the caller's token fired.
                var canceled = new TaskCompletionSource<bool>();
                using (window.CancellationToken.Register(() => canceled.TrySetResult(true)))
                using (cancellationToken.Register(() => canceled.TrySetResult(false)))
                {
                    // Example: with no redirect and a five-minute Timeout, the delay finishes
                    // first, the window is closed here and the result is Timeout.
                    Task first = await Task.WhenAny(redirect, canceled.Task, Task.Delay(options.Timeout));
                    if (first != redirect)
                    {
                        // Closed by the user, it is gone already; otherwise it is closed here.
                        if (first != canceled.Task || !canceled.Task.Result)
                            Application.Current.Dispatcher.Invoke(window.CloseWithoutCancelation);
                        // The caller's token completes the same task as a window cancel, so it
                        // also reports UserCancel.
                        return new BrowserResult { ResultType = first == canceled.Task ? BrowserResultType.UserCancel : BrowserResultType.Timeout };
                    }
                }

                // The result is ready without blocking, because WhenAny returned the redirect task
                // itself.
                using (TcpClient client = redirect.Result)
                using (NetworkStream stream = client.GetStream())
                {
                    // Only the request line matters, but the headers are read up to the blank line
                    // so that the reply follows the whole request.
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // "GET /?code=...&state=... HTTP/1.1", then the headers up to an empty line.
                    string requestLine = await reader.ReadLineAsync();
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                    {
                    }

                    // Connection: close tells the browser that no further request comes on this
                    // socket, which is disposed after the write.
                    byte[] page = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\nConnection: close\r\n\r\n"
                        + "<html><body>JalviLor: you can close this window.</body></html>");
                    await stream.WriteAsync(page, 0, page.Length);

                    Application.Current.Dispatcher.Invoke(window.CloseWithoutCancelation);
                    return new BrowserResult
                    {
                        ResultType = BrowserResultType.Success,
                        Response = $"http://127.0.0.1:{Port}{requestLine.Split(' ')[1]}"
                    };
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// The window must be created and shown on the UI thread, so the whole step runs through
        /// the dispatcher and hands back the shown window.
        /// </summary>
        private EIdentity Show(string url, bool isLogOut)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var window = new EIdentity(url, isLogOut);
                if (owner != null)
                    window.Owner = owner;
                window.Show();
                return window;
            });
        }
    }
}
