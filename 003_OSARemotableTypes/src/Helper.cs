using System;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;


namespace OSARemotableTypes
{
	/// <summary>
	/// Surrogate class used to fill in the generated CREDENTIALS_TYPE data structure
	/// with the user/password contents given to its constructor.
	/// </summary>
	[Serializable()]
    public class CredentialTypeSurrogate
	{
        /// <summary>
        /// Stored only to be copied into a CREDENTIALS_TYPE by ConstructCredentialType; nothing
        /// here checks it for null or empty.
        /// </summary>
        private string AccountId;

        private string Password;

        // This constructor has to exist per serialization rules
        public CredentialTypeSurrogate()
		{
        }

		public CredentialTypeSurrogate( string accountId,
                                      string password   )
		{
			AccountId = accountId;
			Password  = password;
        }


		/// <summary>
		/// Builds a new CREDENTIALS_TYPE on every call, so callers may change the result without
		/// affecting later calls.
		/// </summary>
		public CREDENTIALS_TYPE ConstructCredentialType()
		{
			CREDENTIALS_TYPE cType = new CREDENTIALS_TYPE();

			cType.accountid = AccountId;
	
			// The password goes in as a single "password" element inside the opaque metadata,
			// because OPAQUE_DATA_TYPE holds only raw XML elements and attributes.
			cType.metadata = new OPAQUE_DATA_TYPE();
			XmlDocument xmldoc    = new XmlDocument();
			XmlElement elemPassword = xmldoc.CreateElement("password");

			// InnerText escapes XML markup, so a password holding "<" or "&" comes out as text,
			// not as child elements. A null password leaves the element empty.
			elemPassword.InnerText = Password;

			// Create an Element of the CREDENTIALS_TYPE structure and fill it with the password
			cType.metadata.Any = new XmlElement[] { elemPassword };
		
			return cType;
		}
    }


	public class Helper
	{
        	// Return the type of the IOsaCoreWs interface, so that it can be passed to Activator.GetObject
		public static System.Type IOsaCoreWsType()
		{
			// Callers pass this type together with a service URL to Activator.GetObject to get a
			// remote proxy.
			return typeof(IOsaCoreWs);
		}

			// Return the type of the IEOsaCoreWs interface, so that it can be passed to Activator.GetObject
		public static System.Type IeOsaCoreWsType()
		{
			return typeof(IEOsaCoreWs);
		}
		

	}
	
}
