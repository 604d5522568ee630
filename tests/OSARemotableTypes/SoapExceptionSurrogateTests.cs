/*
 * Checks that SoapExceptionSurrogate.Throw raises a SoapException rebuilt from the values given to
 * its constructor. Each test builds a surrogate, catches what Throw raises and compares its
 * members. The cases cover the message, code, actor and detail being carried over, how fault codes
 * map onto the thrown code, and malformed detail XML.
 */
using System.Web.Services.Protocols;
using System.Xml;
using OSARemotableTypes;
using Xunit;

namespace Tests.OSARemotableTypes
{
    public class SoapExceptionSurrogateTests
    {
        [Fact]
        public void ThrowRebuildsTheSoapExceptionItWasGiven()
        {
            SoapExceptionSurrogate surrogate = new SoapExceptionSurrogate("bad job", SoapException.ClientFaultCode,
                "sub", "urn:actor", "<osa-error xmlns=\"urn:x\">INVALID_JOB_ID</osa-error>");

            SoapException e = Assert.Throws<SoapException>(() => surrogate.Throw());

            Assert.Equal("bad job", e.Message);
            Assert.Equal(SoapException.ClientFaultCode, e.Code);
            Assert.Equal("urn:actor", e.Actor);
            // The thrown Detail is the standard SOAP detail element, and the osa-error element
            // given as text ends up inside it, so its text is the inner text.
            Assert.Equal(SoapException.DetailElementName.Name, e.Detail.LocalName);
            Assert.Equal("INVALID_JOB_ID", e.Detail.InnerText);
        }

        /// <summary>
        /// Each row pairs the code given to the surrogate with the code expected on the thrown
        /// exception; MustUnderstand comes back as Server.
        /// </summary>
        public static TheoryData<XmlQualifiedName, XmlQualifiedName> Codes = new TheoryData<XmlQualifiedName, XmlQualifiedName>
        {
            { SoapException.VersionMismatchFaultCode, SoapException.VersionMismatchFaultCode },
            { SoapException.ServerFaultCode, SoapException.ServerFaultCode },
            { SoapException.MustUnderstandFaultCode, SoapException.ServerFaultCode },
        };

        [Theory]
        [MemberData(nameof(Codes))]
        public void FaultCodeOtherThanClientOrVersionBecomesServer(XmlQualifiedName given, XmlQualifiedName thrown)
        {
            SoapExceptionSurrogate surrogate = new SoapExceptionSurrogate("fault", given);

            SoapException e = Assert.Throws<SoapException>(() => surrogate.Throw());

            Assert.Equal(thrown, e.Code);
        }

        [Fact]
        public void MalformedDetailFailsBeforeAnyFault()
        {
            SoapExceptionSurrogate surrogate = new SoapExceptionSurrogate("fault", SoapException.ServerFaultCode, null, "", "<open>");

            // The unclosed "<open>" detail fails to parse, so an XmlException escapes instead of a
            // SoapException.
            Assert.Throws<XmlException>(() => surrogate.Throw());
        }
    }
}
