using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;

namespace OsaSimulator.Utility
{
    /// <summary>
    /// Reads and writes the HTTP/1.1 message parts the SOAP logging relay (WSHttpProxy) passes on:
    /// the header block, and a body in chunked transfer coding.
    /// </summary>
    public static class HttpHelper
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Reads the start line and the header fields up to and including the blank line that ends
        /// them, and returns the block as ASCII text. If the stream ends first, the text read so far
        /// is returned.
        /// </summary>
        public static string ReadHeaders(BinaryReader reader)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                while (!EndsWith(sb, "\r\n\r\n"))
                {
                    sb.Append((char)reader.ReadByte());
                }
            }
            catch (EndOfStreamException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses the header fields of a header block (the start line is skipped). A line that
        /// begins with a space or tab continues the previous field; a repeated field keeps each
        /// value.
        /// </summary>
        public static NameValueCollection GetHeaders(string rawHeaders)
        {
            NameValueCollection headers = new NameValueCollection();
            if (string.IsNullOrEmpty(rawHeaders))
            {
                return headers;
            }
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            string[] lines = rawHeaders.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            for (int n = 1; n < lines.Length && lines[n].Length != 0; n++)
            {
                string line = lines[n];
                if ((line[0] == ' ' || line[0] == '\t') && values.Count > 0)
                {
                    values[values.Count - 1] += " " + line.Trim();
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }
                names.Add(line.Substring(0, colon).Trim());
                values.Add(line.Substring(colon + 1).Trim());
            }
            for (int n = 0; n < names.Count; n++)
            {
                headers.Add(names[n], values[n]);
            }
            return headers;
        }

        /// <summary>
        /// Reads a chunked body to its last chunk and the trailer after it. Returns the body without
        /// the chunk framing and gives the size of each chunk in chunks, so WriteAsBlocks can send
        /// the body in the same chunks. Returns null (chunks null) if the framing is broken or the
        /// stream ends early.
        /// </summary>
        public static byte[] ReadToEndChunked(BinaryReader reader, out int[] chunks)
        {
            chunks = null;
            List<int> sizes = new List<int>();
            MemoryStream body = new MemoryStream();
            try
            {
                while (true)
                {
                    string sizeLine = ReadLine(reader);
                    int ext = sizeLine.IndexOf(';');
                    if (ext >= 0)
                    {
                        sizeLine = sizeLine.Substring(0, ext);
                    }
                    int size;
                    if (!int.TryParse(sizeLine.Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out size) || size < 0)
                    {
                        return null;
                    }
                    if (size == 0)
                    {
                        break;
                    }
                    byte[] data = reader.ReadBytes(size);
                    if (data.Length != size || ReadLine(reader).Length != 0)
                    {
                        return null;
                    }
                    body.Write(data, 0, data.Length);
                    sizes.Add(size);
                }
                // Trailer fields, up to the blank line that ends the message
                while (ReadLine(reader).Length != 0)
                {
                }
            }
            catch (EndOfStreamException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
                return null;
            }
            catch (IOException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
                return null;
            }
            chunks = sizes.ToArray();
            return body.ToArray();
        }

        /// <summary>
        /// Writes count bytes of data from offset in chunked transfer coding, one chunk for each size
        /// in chunks; bytes beyond the sizes go in one more chunk. Ends with the last (empty) chunk.
        /// </summary>
        public static void WriteAsBlocks(Stream stream, byte[] data, int offset, int count, int[] chunks)
        {
            int end = offset + count;
            if (chunks != null)
            {
                foreach (int size in chunks)
                {
                    int length = Math.Min(size, end - offset);
                    if (length <= 0)
                    {
                        break;
                    }
                    WriteChunk(stream, data, offset, length);
                    offset += length;
                }
            }
            if (offset < end)
            {
                WriteChunk(stream, data, offset, end - offset);
            }
            byte[] last = Encoding.ASCII.GetBytes("0\r\n\r\n");
            stream.Write(last, 0, last.Length);
        }

        private static void WriteChunk(Stream stream, byte[] data, int offset, int length)
        {
            byte[] sizeLine = Encoding.ASCII.GetBytes(length.ToString("X", CultureInfo.InvariantCulture) + "\r\n");
            stream.Write(sizeLine, 0, sizeLine.Length);
            stream.Write(data, offset, length);
            stream.Write(new byte[] { (byte)'\r', (byte)'\n' }, 0, 2);
        }

        /// <summary>
        /// Reads one line ended by CRLF (or a bare LF) and returns it without the line end.
        /// </summary>
        private static string ReadLine(BinaryReader reader)
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                char c = (char)reader.ReadByte();
                if (c == '\n')
                {
                    break;
                }
                sb.Append(c);
            }
            if (sb.Length > 0 && sb[sb.Length - 1] == '\r')
            {
                sb.Length--;
            }
            return sb.ToString();
        }

        private static bool EndsWith(StringBuilder sb, string tail)
        {
            if (sb.Length < tail.Length)
            {
                return false;
            }
            for (int n = 0; n < tail.Length; n++)
            {
                if (sb[sb.Length - tail.Length + n] != tail[n])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
