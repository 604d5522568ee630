/*
 * Carries a SOAP fault as plain serializable fields and rebuilds it on demand. The constructors
 * record a message and map a qualified fault code onto FaultType. Throw later builds the detail
 * element from the stored XML text and throws a matching SoapException.
 */
using System;
using System.Xml;
using System.Web.Services.Protocols;

namespace OSARemotableTypes
{
	[Serializable]
	public class SoapExceptionSurrogate
	{
		public FaultType Fault;
		public String Message = "";
		public string Actor = "";
		public string detailNodeInnerXML = "";
		public string subCode;
		public SoapExceptionSurrogate() { }

		public SoapExceptionSurrogate(string message, XmlQualifiedName Code, string subCodeParam, string action, string detail)
		{
			Message     = message;
			detailNodeInnerXML = detail;
			Actor       = action;
			subCode     = subCodeParam;
			// Codes are compared by name and namespace. Anything other than the client or
			// version-mismatch code, the server code included, becomes Server.
			if ( SoapException.ClientFaultCode == Code )
			{
				Fault = FaultType.Client;
			}
			else if ( SoapException.VersionMismatchFaultCode == Code )
			{
				Fault = FaultType.Version;
			}
			else
			{
				Fault = FaultType.Server;
			}
		}

		public SoapExceptionSurrogate(string message, XmlQualifiedName name)
		{
			Message = message;
			if ( SoapException.ClientFaultCode == name )
			{
				Fault = FaultType.Client;
			}
			else if ( SoapException.VersionMismatchFaultCode == name )
			{
				Fault = FaultType.Version;
			}
			else
			{
				Fault = FaultType.Server;
			}
		}

		public SoapExceptionSurrogate(string message, FaultType fault)
		{
			Message = message;
			Fault = fault;
		}

		public SoapExceptionSurrogate(string message)
		{
			Message = message;
			Fault = FaultType.Server;
		}

		public void Throw()
		{
			XmlNode detail = null;
			XmlDocument detailNode = new XmlDocument();
			detail = detailNode.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
			// The stored text is parsed as XML here, so text that is not well-formed throws
			// XmlException instead of the SoapException. An empty string gives an empty detail
			// element.
			detail.InnerXml = detailNodeInnerXML;
			switch (Fault)
			{
			default:
				break;
			case FaultType.Client:
				throw new SoapException(Message, SoapException.ClientFaultCode, Actor, detail);
			case FaultType.Server:
				throw new SoapException(Message, SoapException.ServerFaultCode, Actor, detail);
			case FaultType.Version:
				throw new SoapException(Message, SoapException.VersionMismatchFaultCode, Actor, detail); 
			}
		}
	}
}
