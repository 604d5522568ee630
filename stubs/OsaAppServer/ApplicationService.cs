// Stand-in: part of OsaAppServer. This file replaces an OSA application's own web server: it
// serves two XHTML pages (a link and a form) for the simulator's page proxy, takes the Event
// SOAP calls of the simulator's subscriptions and keeps them, and keeps the scan files a job
// posts to it as multipart/form-data.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using OSARemotableTypes;

namespace OsaAppServer
{
    /// <summary>
    /// The OSA application: its pages, the events it received and the files delivered to it.
    /// </summary>
    public class ApplicationService
    {
        /// <summary>An XHTML page as the simulator's page proxy transforms it (served as text/xml).</summary>
        private const string PageFormat =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n" +
            "<head><title>{0}</title></head>\r\n" +
            "<body>\r\n{1}</body>\r\n" +
            "</html>\r\n";

        private readonly List<string> events = new List<string>();
        private readonly List<string> files = new List<string>();
        private readonly string filesDir;

        /// <summary>
        /// Creates the application; delivered files go to filesDir, which is created if missing.
        /// </summary>
        public ApplicationService(string filesDir)
        {
            this.filesDir = filesDir;
            Directory.CreateDirectory(filesDir);
        }

        /// <summary>
        /// The folder delivered files are kept in.
        /// </summary>
        public string FilesDir
        {
            get { return filesDir; }
        }

        /// <summary>
        /// The first page: a link to the next page and a form posting a text to it.
        /// </summary>
        public static string IndexPage()
        {
            return string.Format(PageFormat, "OSA application",
                "<p>Stand-in OSA application</p>\r\n" +
                "<p><a href=\"next\">Next page</a></p>\r\n" +
                "<form action=\"next\" method=\"post\">\r\n" +
                "<p><input type=\"text\" name=\"text\" value=\"\"/>\r\n" +
                "<input type=\"submit\" name=\"send\" value=\"Send\"/></p>\r\n" +
                "</form>\r\n");
        }

        /// <summary>
        /// The linked page; it shows the form's text when one was sent.
        /// </summary>
        public static string NextPage(string text)
        {
            string received = text == null ? string.Empty : "<p>Received: " + SecurityElement.Escape(text) + "</p>\r\n";
            return string.Format(PageFormat, "OSA application - next",
                "<p>Next page</p>\r\n" + received + "<p><a href=\"./\">Back</a></p>\r\n");
        }

        /// <summary>
        /// Event: keeps the event as "EVENT_ID job-id" and answers an empty EventResponse with
        /// generic echoed.
        /// </summary>
        public byte[] Event(SoapMessage message)
        {
            EVENT_DATA_TYPE data = message.Part<EVENT_DATA_TYPE>("event-data");
            if (data == null)
            {
                throw new SoapFault(SoapFault.ClientCode, "The Event call has no event-data.");
            }
            // The event id is the details type's name: DETAILS_ON_JOB_COMPLETED_TYPE is ON_JOB_COMPLETED.
            string eventId = data.details == null
                ? "NONE"
                : Regex.Replace(data.details.GetType().Name, "^DETAILS_(.*)_TYPE$", "$1");
            XmlNode jobId = message.Wrapper.SelectSingleNode(".//*[local-name()='JobId']/@uid | .//*[local-name()='session-id']");
            string line = eventId + " " + (jobId == null ? "-" : jobId.InnerText);
            lock (events)
            {
                events.Add(line);
            }
            Program.Log("Event: " + line);
            return message.Response(null, null);
        }

        /// <summary>
        /// The received events, one "EVENT_ID job-id" line each, oldest first.
        /// </summary>
        public string EventList()
        {
            lock (events)
            {
                return Lines(events);
            }
        }

        /// <summary>
        /// The names of the received files, one a line, oldest first.
        /// </summary>
        public string FileList()
        {
            lock (files)
            {
                return Lines(files);
            }
        }

        /// <summary>
        /// Keeps every file part of a multipart/form-data body under its file name. Takes both
        /// shapes the simulator sends: its direct post (chunked, ending on an open boundary) and
        /// its post through a proxy (name/value parts first, closing boundary).
        /// </summary>
        /// <returns>The names of the files kept.</returns>
        public IList<string> ReceiveFiles(string contentType, byte[] data)
        {
            Match boundary = Regex.Match(contentType, "boundary=\"?([^\";]+)");
            if (!boundary.Success)
            {
                throw new InvalidDataException("The multipart body names no boundary.");
            }
            byte[] marker = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value.Trim());
            List<int> starts = new List<int>();
            for (int at = IndexOf(data, marker, 0); at >= 0; at = IndexOf(data, marker, at + marker.Length))
            {
                starts.Add(at + marker.Length);
            }
            List<string> kept = new List<string>();
            for (int i = 0; i < starts.Count; i++)
            {
                int end = i + 1 < starts.Count ? starts[i + 1] - marker.Length : data.Length;
                int headerEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), starts[i]);
                if (headerEnd < 0 || headerEnd >= end)
                {
                    continue;
                }
                string headers = Encoding.UTF8.GetString(data, starts[i], headerEnd - starts[i]);
                Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                if (!fileName.Success)
                {
                    continue;
                }
                int contentStart = headerEnd + 4;
                if (end - contentStart >= 2 && data[end - 2] == '\r' && data[end - 1] == '\n')
                {
                    end -= 2;
                }
                string name = Path.GetFileName(fileName.Groups[1].Value.Replace('\\', '/'));
                lock (files)
                {
                    if (name.Length == 0)
                    {
                        name = "upload-" + (files.Count + 1);
                    }
                    using (FileStream file = File.Create(Path.Combine(filesDir, name)))
                    {
                        file.Write(data, contentStart, Math.Max(0, end - contentStart));
                    }
                    files.Add(name);
                }
                kept.Add(name);
                Program.Log("File: " + name + " (" + Math.Max(0, end - contentStart) + " bytes)");
            }
            return kept;
        }

        /// <summary>
        /// The fields of an application/x-www-form-urlencoded body or of a query string.
        /// </summary>
        public static NameValueCollection ReadForm(string text)
        {
            NameValueCollection fields = new NameValueCollection();
            foreach (string pair in text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                fields.Add(Uri.UnescapeDataString(name.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' ')));
            }
            return fields;
        }

        private static string Lines(List<string> items)
        {
            StringBuilder text = new StringBuilder();
            foreach (string item in items)
            {
                text.Append(item).Append('\n');
            }
            return text.ToString();
        }

        /// <summary>
        /// The index of the first occurrence of pattern in data at or after start, or -1.
        /// </summary>
        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
