/*
 * Flattens a security SOAP header into four plain serializable strings. A null header leaves every
 * field null, and null Credentials leave all but LicenseKey null.
 */
using System;

namespace OSARemotableTypes
{
    [Serializable]
    public class SecurityHeaderSurrogate
    {
		public string AccountId;
		public string Password;
		public string LicenseKey;
		public string DataType;

		public SecurityHeaderSurrogate(){ }

        public SecurityHeaderSurrogate(SECURITY_SOAPHEADER_TYPE head)
        {
            if (head != null)
            {
                if (head.Credentials != null) {
					AccountId = head.Credentials.accountid;
					Password = null;
					// Password stays null unless metadata and its Any array exist; then the text
					// of the first element is used.
					if (head.Credentials.metadata != null && head.Credentials.metadata.Any != null) {
						Password = head.Credentials.metadata.Any[0].InnerText;
					}
					DataType = head.Credentials.datatype;
				}
                LicenseKey = head.licensekey;
            }
        }
    }
}
