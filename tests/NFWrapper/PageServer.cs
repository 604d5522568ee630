/*
 * Serves fixed HTML pages on a free loopback port and records the address and headers of every
 * request. The constructor finds a free port with a throwaway TcpListener, starts an HttpListener
 * on that port and runs Serve on a background thread. Serve answers each request from the pages
 * dictionary until Dispose closes the listener. PumpUntil lets a test on the UI thread wait for a
 * result while window messages are still processed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Tests.NFWrapper
{
    /// <summary>Serves fixed HTML pages on a loopback port and records each request it gets.</summary>
    internal sealed class PageServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// The dictionary is held by reference, not copied, so the caller can add pages after the
        /// server has started.
        /// </summary>
        private readonly Dictionary<string, string> pages;
        private readonly List<KeyValuePair<Uri, NameValueCollection>> requests = new List<KeyValuePair<Uri, NameValueCollection>>();

        public PageServer(Dictionary<string, string> pages)
        {
            this.pages = pages;
            // Port 0 makes the system pick a free port; the probe is stopped so that HttpListener
            // can then bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string BaseUrl { get; private set; }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while Serve keeps
        /// adding entries.
        /// </summary>
        public List<KeyValuePair<Uri, NameValueCollection>> Requests
        {
            get { lock (requests) { return new List<KeyValuePair<Uri, NameValueCollection>>(requests); } }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once Dispose closes the listener, and that ends the
                    // serving thread.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                lock (requests)
                {
                    requests.Add(new KeyValuePair<Uri, NameValueCollection>(context.Request.Url, context.Request.Headers));
                }

                string page;
                // Only AbsolutePath is looked up, so query strings do not affect the match;
                // unknown paths get a 404 with the body "not found".
                context.Response.StatusCode = pages.TryGetValue(context.Request.Url.AbsolutePath, out page) ? 200 : 404;
                byte[] body = Encoding.UTF8.GetBytes(page ?? "not found");
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>Runs the message loop until the condition holds or ten seconds pass.</summary>
        public static bool PumpUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                // DoEvents processes window messages on the calling thread, so the caller must be
                // the thread that owns the controls being waited on.
                Application.DoEvents();
                Thread.Sleep(20);
            }

            // Checked once more, so a condition that became true during the last sleep still
            // counts.
            return condition();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
