// Stand-in: part of OsaAppServer (see Program.cs). A minimal HTTP/1.1 request reader and
// response writer over a TCP connection. HttpListener is not used: Mono's HttpListener drops a
// chunked request body when a read ends inside a chunk-size line, and the simulator posts its
// scan files chunked.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace OsaAppServer
{
    /// <summary>
    /// One request read from a connection, and the means to answer it. Every answer closes the
    /// connection.
    /// </summary>
    public class HttpExchange
    {
        private readonly Stream stream;

        /// <summary>
        /// Reads the request line, the headers and the body (Content-Length or chunked) from the
        /// connection; answers 100 Continue first when the client expects it.
        /// </summary>
        /// <exception cref="InvalidDataException">The request is malformed.</exception>
        public HttpExchange(NetworkStream stream)
        {
            this.stream = stream;
            string[] requestLine = ReadLine().Split(' ');
            if (requestLine.Length < 3)
            {
                throw new InvalidDataException("Bad request line.");
            }
            Method = requestLine[0];
            string target = requestLine[1];
            int query = target.IndexOf('?');
            Path = query < 0 ? target : target.Substring(0, query);
            Query = ApplicationService.ReadForm(query < 0 ? string.Empty : target.Substring(query + 1));
            Headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(); line.Length > 0; line = ReadLine())
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    Headers.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
                }
            }
            if ("100-continue".Equals(Headers["Expect"], StringComparison.OrdinalIgnoreCase))
            {
                byte[] goOn = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(goOn, 0, goOn.Length);
            }
            MemoryStream body = new MemoryStream();
            if ((Headers["Transfer-Encoding"] ?? string.Empty).IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                for (int size = ChunkSize(ReadLine()); size > 0; size = ChunkSize(ReadLine()))
                {
                    Copy(body, size);
                    ReadLine();
                }
                while (ReadLine().Length > 0)
                {
                    // Trailer fields are not used.
                }
            }
            else if (Headers["Content-Length"] != null)
            {
                Copy(body, int.Parse(Headers["Content-Length"], CultureInfo.InvariantCulture));
            }
            Body = body.ToArray();
        }

        /// <summary>The request method, e.g. POST.</summary>
        public string Method { get; private set; }

        /// <summary>The path of the request target, without its query.</summary>
        public string Path { get; private set; }

        /// <summary>The query parameters.</summary>
        public NameValueCollection Query { get; private set; }

        /// <summary>The request headers, by case-insensitive name.</summary>
        public NameValueCollection Headers { get; private set; }

        /// <summary>The request body, de-chunked.</summary>
        public byte[] Body { get; private set; }

        /// <summary>
        /// Sends the response with a Content-Length and closes the connection afterwards.
        /// </summary>
        public void Reply(int status, string contentType, byte[] body)
        {
            string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : status == 400 ? "Bad Request" : "Internal Server Error";
            string head = "HTTP/1.1 " + status + " " + reason + "\r\n" +
                "Content-Type: " + contentType + "\r\n" +
                "Content-Length: " + body.Length + "\r\n" +
                "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        /// <summary>
        /// Sends a text response in UTF-8.
        /// </summary>
        public void Reply(int status, string contentType, string body)
        {
            Reply(status, contentType, new UTF8Encoding(false).GetBytes(body));
        }

        private static int ChunkSize(string line)
        {
            int extension = line.IndexOf(';');
            return int.Parse(extension < 0 ? line.Trim() : line.Substring(0, extension).Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads one CRLF- (or LF-) terminated line as ASCII, without the terminator.
        /// </summary>
        private string ReadLine()
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                {
                    throw new InvalidDataException("The connection closed mid-request.");
                }
                line.Append((char)b);
            }
            return line.ToString().TrimEnd('\r');
        }

        /// <summary>
        /// Copies exactly count bytes of the connection to target.
        /// </summary>
        private void Copy(Stream target, int count)
        {
            byte[] buffer = new byte[8192];
            while (count > 0)
            {
                int read = stream.Read(buffer, 0, Math.Min(buffer.Length, count));
                if (read <= 0)
                {
                    throw new InvalidDataException("The connection closed mid-body.");
                }
                target.Write(buffer, 0, read);
                count -= read;
            }
        }
    }
}
