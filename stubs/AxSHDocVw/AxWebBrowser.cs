// Stand-in for the Internet Explorer ActiveX browser control (AxSHDocVw.AxWebBrowser), which this
// machine lacks; Mono's WebBrowser loads no page here. It renders no HTML: Navigate fetches the
// address over HTTP and shows the returned page's text with its links clickable: each <a href> by
// its text, and each <input value onclick> (an entry of the panel's OSA menu) by its value, opening
// its onclick address. It runs no script and submits no form. Document is the loaded page's HTML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace AxSHDocVw
{
    /// <summary>
    /// A browser control with the members the panel uses: Navigate, Stop and Document.
    /// </summary>
    public class AxWebBrowser : Control
    {
        private static readonly Regex LinkTag = new Regex(@"<a\s[^>]*?href\s*=\s*[""']?([^""'\s>]+)[^>]*>(.*?)</a\s*>|<input\s[^>]*?\bonclick\s*=\s*[""']([^""']*)[^>]*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex InputValue = new Regex(@"\bvalue\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
        private static readonly Regex HiddenTags = new Regex(@"<(script|style|head)\b.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex BreakTags = new Regex(@"</?(br|p|div|tr|li|h\d|table|form)\b[^>]*>", RegexOptions.IgnoreCase);

        private LinkLabel view;
        private readonly object sync = new object();
        private WebRequest current;
        private int generation;
        private object document;

        public AxWebBrowser()
        {
            view = NewView(String.Empty);
            Controls.Add(view);
        }

        /// <summary>
        /// A fresh LinkLabel for each page: Mono's keeps the index of its focused link and loses its link
        /// list when its links are replaced, and then throws on the next focus change or mouse move.
        /// </summary>
        private LinkLabel NewView(string text)
        {
            LinkLabel label = new LinkLabel();
            label.AutoSize = false;
            label.Dock = DockStyle.Fill;
            label.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLinkClicked);
            label.Text = text;
            if (text.Length > 0)
            {
                // Drops the link that a new LinkLabel makes of its whole text.
                label.Links.Clear();
            }

            return label;
        }

        /// <summary>
        /// The HTML of the loaded page; null before a page is loaded or after a failed fetch.
        /// </summary>
        public object Document
        {
            get
            {
                lock (sync)
                {
                    return document;
                }
            }
        }

        /// <summary>
        /// Starts fetching an absolute address; "about:" addresses show an empty page.
        /// </summary>
        public void Navigate(string URL)
        {
            Uri uri = new Uri(URL);
            WebRequest request = null;
            if (uri.Scheme != "about")
            {
                request = WebRequest.Create(uri);
                // The panel's addresses are the simulator's own page proxy on this machine.
                request.Proxy = null;
            }

            int gen;
            lock (sync)
            {
                Stop();
                current = request;
                gen = ++generation;
            }

            if (request == null)
            {
                Post(gen, uri, String.Empty, null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(delegate { Fetch(request, gen); });
            }
        }

        /// <summary>
        /// Ends the fetch in progress, if any; the page shown stays.
        /// </summary>
        public void Stop()
        {
            lock (sync)
            {
                if (current != null)
                {
                    generation++;
                    current.Abort();
                    current = null;
                }
            }
        }

        private void Fetch(WebRequest request, int gen)
        {
            Uri uri = request.RequestUri;
            string html = null;
            string error = null;
            WebResponse response = null;
            try
            {
                try
                {
                    response = request.GetResponse();
                }
                catch (WebException e)
                {
                    // An HTTP error status still carries a page to show.
                    response = e.Response;
                    error = e.Message;
                }

                if (response != null)
                {
                    uri = response.ResponseUri;
                    html = Read(response);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            Post(gen, uri, html, error);
        }

        /// <summary>
        /// Shows the page on the control's own thread; callers navigate from other threads too.
        /// </summary>
        private void Post(int gen, Uri uri, string html, string error)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(delegate { Show(gen, uri, html, error); }));
            }
            else
            {
                Show(gen, uri, html, error);
            }
        }

        private static string Read(WebResponse response)
        {
            Encoding encoding = Encoding.UTF8;
            Match charset = Regex.Match(response.ContentType ?? String.Empty, @"charset\s*=\s*""?([^;""\s]+)", RegexOptions.IgnoreCase);
            if (charset.Success)
            {
                try
                {
                    encoding = Encoding.GetEncoding(charset.Groups[1].Value);
                }
                catch (ArgumentException)
                {
                }
            }

            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Shows the page's text, each link of it clickable, unless a later Navigate or Stop came.
        /// </summary>
        private void Show(int gen, Uri uri, string html, string error)
        {
            lock (sync)
            {
                if (gen != generation)
                {
                    return;
                }

                current = null;
                document = html;
            }

            List<LinkLabel.Link> links = new List<LinkLabel.Link>();
            StringBuilder text = new StringBuilder();
            if (html == null)
            {
                text.Append(error);
            }
            else
            {
                html = BreakTags.Replace(HiddenTags.Replace(html, String.Empty), "\n");
                int pos = 0;
                foreach (Match a in LinkTag.Matches(html))
                {
                    Append(text, PlainText(html.Substring(pos, a.Index - pos)));
                    bool anchor = a.Groups[1].Success;
                    Match value = InputValue.Match(a.Value);
                    string label = PlainText(anchor ? a.Groups[2].Value : value.Groups[2].Value + value.Groups[3].Value).Trim();
                    Uri target;
                    if (label.Length > 0 && Uri.TryCreate(uri, WebUtility.HtmlDecode(a.Groups[anchor ? 1 : 3].Value), out target)
                        && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                    {
                        links.Add(new LinkLabel.Link(text.Length, label.Length, target.AbsoluteUri));
                    }

                    Append(text, label);
                    pos = a.Index + a.Length;
                }

                Append(text, PlainText(html.Substring(pos)));
            }

            LinkLabel page = NewView(text.ToString().TrimEnd());
            foreach (LinkLabel.Link link in links)
            {
                page.Links.Add(link);
            }

            Controls.Add(page);
            Controls.Remove(view);
            view.Dispose();
            view = page;
        }

        /// <summary>
        /// Appends without leading blanks at the start, so the link offsets stay right.
        /// </summary>
        private static void Append(StringBuilder text, string part)
        {
            text.Append((text.Length == 0) ? part.TrimStart() : part);
        }

        private static string PlainText(string html)
        {
            string text = Regex.Replace(html, @"<[^>]*>", String.Empty);
            text = Regex.Replace(text, @"[ \t\r]+", " ");
            text = Regex.Replace(text, @" ?\n[\s]*", "\n");
            return WebUtility.HtmlDecode(text);
        }

        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Navigate((string)e.Link.LinkData);
        }
    }
}
