// Stand-in: part of OsaAppServer, the small local server that replaces an OSA application's own
// web server and the external authority (authentication/authorisation) server the simulator
// calls. This file reads the document/literal wrapped SOAP 1.1 requests of the simulator's
// client proxy (AppWS/MFPCoreWS.cs) and writes their responses and faults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace OsaAppServer
{
    /// <summary>
    /// A SOAP fault to send back: the fault code (qualified with the envelope prefix) and its text.
    /// </summary>
    public class SoapFault : Exception
    {
        /// <summary>Fault code of a request the server refuses.</summary>
        public const string ClientCode = "soap:Client";

        /// <summary>
        /// Creates a fault with the given code and message.
        /// </summary>
        public SoapFault(string code, string message)
            : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// The faultcode element's text, e.g. soap:Client.
        /// </summary>
        public string Code { get; private set; }
    }

    /// <summary>
    /// One SOAP request: the method named by its SOAPAction and the wrapper element of its body.
    /// Parts are read with XmlSerializer over the shared OSA types.
    /// </summary>
    public class SoapMessage
    {
        /// <summary>Namespace of the OSA messages and types.</summary>
        public const string OsaNamespace = "urn:schemas-sc-jp:mfp:osa-1-1";

        /// <summary>Namespace of the SOAP 1.1 envelope.</summary>
        public const string EnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// Serializers by type and element name; XmlSerializer builds an assembly for each root
        /// attribute, so each is made once.
        /// </summary>
        private static readonly Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();

        /// <summary>
        /// Parses a request body.
        /// </summary>
        /// <param name="action">The SOAPAction header, e.g. "urn:schemas-sc-jp:mfp:osa-1-1/Event".</param>
        /// <param name="body">The request body.</param>
        /// <exception cref="SoapFault">The body is not a SOAP envelope with a body element.</exception>
        public SoapMessage(string action, Stream body)
        {
            string trimmed = action.Trim().Trim('"');
            Name = trimmed.Substring(trimmed.LastIndexOf('/') + 1);
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(body);
            }
            catch (XmlException ex)
            {
                throw new SoapFault(SoapFault.ClientCode, "The request is not XML: " + ex.Message);
            }
            XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("soap", EnvelopeNamespace);
            Wrapper = document.SelectSingleNode("/soap:Envelope/soap:Body/*", names) as XmlElement;
            if (Wrapper == null)
            {
                throw new SoapFault(SoapFault.ClientCode, "The request has no SOAP body element.");
            }
        }

        /// <summary>
        /// The method name, the last segment of the SOAPAction.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The body's wrapper element, named after the method.
        /// </summary>
        public XmlElement Wrapper { get; private set; }

        /// <summary>
        /// The generic attribute of the wrapper (the WSDL version), or null when absent.
        /// </summary>
        public string Generic
        {
            get { return Wrapper.HasAttribute("generic") ? Wrapper.GetAttribute("generic") : null; }
        }

        /// <summary>
        /// Reads the wrapper's child element of the given name as a T; null when it is missing or nil.
        /// </summary>
        /// <exception cref="SoapFault">The element does not fit T.</exception>
        public T Part<T>(string name) where T : class
        {
            XmlElement element = Wrapper[name, OsaNamespace];
            if (element == null || element.GetAttribute("nil", XsiNamespace) == "true")
            {
                return null;
            }
            try
            {
                using (XmlNodeReader reader = new XmlNodeReader(element))
                {
                    return (T)SerializerFor(typeof(T), name).Deserialize(reader);
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new SoapFault(SoapFault.ClientCode, "Unreadable " + name + ": " + (ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Builds the response envelope: a wrapper named after the method with the generic
        /// attribute echoed, holding the one returned part when there is one.
        /// </summary>
        /// <param name="partName">Element name of the returned part; null for methods returning nothing.</param>
        /// <param name="part">The returned part; omitted when null.</param>
        public byte[] Response(string partName, object part)
        {
            return Envelope(delegate(XmlWriter writer)
            {
                writer.WriteStartElement(Name + "Response", OsaNamespace);
                if (Generic != null)
                {
                    writer.WriteAttributeString("generic", Generic);
                }
                if (part != null)
                {
                    XmlSerializerNamespaces names = new XmlSerializerNamespaces();
                    names.Add(string.Empty, OsaNamespace);
                    SerializerFor(part.GetType(), partName).Serialize(writer, part, names);
                }
                writer.WriteEndElement();
            });
        }

        /// <summary>
        /// Builds a SOAP 1.1 fault envelope, which SoapHttpClientProtocol raises as SoapException.
        /// </summary>
        public static byte[] Fault(SoapFault fault)
        {
            return Envelope(delegate(XmlWriter writer)
            {
                writer.WriteStartElement("soap", "Fault", EnvelopeNamespace);
                writer.WriteElementString("faultcode", fault.Code);
                writer.WriteElementString("faultstring", fault.Message);
                writer.WriteEndElement();
            });
        }

        /// <summary>
        /// Writes an envelope around the body content that writeBody produces.
        /// </summary>
        private static byte[] Envelope(Action<XmlWriter> writeBody)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("soap", "Envelope", EnvelopeNamespace);
                writer.WriteAttributeString("xmlns", "xsi", null, XsiNamespace);
                writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
                writer.WriteStartElement("soap", "Body", EnvelopeNamespace);
                writeBody(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return stream.ToArray();
        }

        /// <summary>
        /// The serializer of a type under the given element name in the OSA namespace.
        /// </summary>
        private static XmlSerializer SerializerFor(Type type, string elementName)
        {
            string key = type.FullName + " " + elementName;
            lock (serializers)
            {
                XmlSerializer serializer;
                if (!serializers.TryGetValue(key, out serializer))
                {
                    XmlRootAttribute root = new XmlRootAttribute(elementName);
                    root.Namespace = OsaNamespace;
                    serializer = new XmlSerializer(type, root);
                    serializers.Add(key, serializer);
                }
                return serializer;
            }
        }
    }
}
