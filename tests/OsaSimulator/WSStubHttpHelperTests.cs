/*
 * Checks HttpHelper's HTTP framing against in-memory ASCII streams. ReadHeaders must consume
 * exactly up to the blank line and leave the body in the reader. GetHeaders must then turn that
 * raw block into fields, joining folded lines. WriteAsBlocks and ReadToEndChunked must round-trip
 * a body, keeping both the bytes and the chunk sizes. Malformed chunk framing must read back as
 * null rather than as partial data.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text;
using OsaSimulator.Utility;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// The HTTP rules the SOAP logging relay rests on: the header block, and chunked bodies passed
    /// on in the chunks they came in.
    /// </summary>
    public class WSStubHttpHelperTests
    {
        private static BinaryReader Reader(string text)
        {
            return new BinaryReader(new MemoryStream(Encoding.ASCII.GetBytes(text)));
        }

        [Fact]
        public void ReadHeadersStopsAtTheBlankLineAndGetHeadersParsesTheFields()
        {
            // " two" starts with a space, so it continues the X-Long line instead of starting a
            // new field.
            BinaryReader reader = Reader("POST /x HTTP/1.1\r\nHost: a\r\nSOAPAction: \"urn:y\"\r\nX-Long: one\r\n two\r\n\r\nbody");

            string raw = HttpHelper.ReadHeaders(reader);
            NameValueCollection headers = HttpHelper.GetHeaders(raw);

            Assert.EndsWith("X-Long: one\r\n two\r\n\r\n", raw);
            // Asking for 10 bytes returns only the 4 left, which shows the reader stopped right
            // after the blank line.
            Assert.Equal("body", Encoding.ASCII.GetString(reader.ReadBytes(10)));
            Assert.Equal("a", headers["Host"]);
            Assert.Equal("\"urn:y\"", headers["SOAPAction"]);
            Assert.Equal("one two", headers["X-Long"]);
            // Three fields: the request line is not a field, and the folded line adds no field of
            // its own.
            Assert.Equal(3, headers.Count);
        }

        [Fact]
        public void AChunkedBodyIsWrittenAndReadBackInTheSameChunks()
        {
            byte[] body = Encoding.ASCII.GetBytes("0123456789abcdefghij");
            MemoryStream wire = new MemoryStream();

            // The chunk sizes 4 and 16 add up to the body's 20 bytes.
            HttpHelper.WriteAsBlocks(wire, body, 0, body.Length, new int[] { 4, 16 });
            wire.Position = 0;
            int[] chunks;
            byte[] read = HttpHelper.ReadToEndChunked(new BinaryReader(wire), out chunks);

            // Sizes go on the wire in hex, so 16 is written as "10", and a zero-size chunk with an
            // empty trailer ends the body.
            Assert.Equal("4\r\n0123\r\n10\r\n456789abcdefghij\r\n0\r\n\r\n", Encoding.ASCII.GetString(wire.ToArray()));
            Assert.Equal(body, read);
            Assert.Equal(new int[] { 4, 16 }, chunks);
        }

        /// <summary>
        /// The cases are: a size that is not hex, a stream that ends before the declared 5 bytes,
        /// and a 3-byte chunk whose data is not followed by CRLF.
        /// </summary>
        [Theory]
        [InlineData("zz\r\nabc\r\n0\r\n\r\n")]
        [InlineData("5\r\nabc")]
        [InlineData("3\r\nabcX\r\n0\r\n\r\n")]
        public void BrokenChunkFramingReadsAsNull(string wire)
        {
            int[] chunks;

            Assert.Null(HttpHelper.ReadToEndChunked(Reader(wire), out chunks));
        }
    }
}
