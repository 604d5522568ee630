// Stand-in: part of OsaAppServer. This file replaces the external authority server (the
// authentication/authorisation service the simulator reaches at ExternalAuthorityWSAddress). It
// answers the calls the simulator makes - Hello, Authenticate, Authorize, AuthorizeEx and
// GetUserInfo - from a user list: "user1"/"pass1", or the name:password[:limit] lines of a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using OSARemotableTypes;

namespace OsaAppServer
{
    /// <summary>
    /// The external authority: checks credentials against its user list and answers ACLs, limits
    /// and user information for the users it knows.
    /// </summary>
    public class AuthorityService
    {
        /// <summary>Page limit of a user whose line names none.</summary>
        private const int DefaultLimit = 1000;

        /// <summary>ACL features every known user is allowed (the names the simulator checks).</summary>
        private static readonly string[] Features = { "COPY", "PRINT", "IMAGE-SEND", "DOC-FILING-PRINT", "SCAN-TO-HDD" };

        /// <summary>Job kinds the limits cover (the names the simulator looks up).</summary>
        private static readonly string[] JobKinds = { "COPY", "PRINT", "SCANNER", "FAX-SEND", "I-FAX-SEND", "DOC-FILING-PRINT", "LIST-PRINT" };

        /// <summary>Colour modes each job kind's limit is given for.</summary>
        private static readonly string[] ColorModes = { "MONOCHROME", "FULL-COLOR", "SINGLE-COLOR", "DUAL-COLOR", "TRIPLE-COLOR" };

        /// <summary>Password and page limit by account id.</summary>
        private readonly Dictionary<string, KeyValuePair<string, int>> users = new Dictionary<string, KeyValuePair<string, int>>();

        /// <summary>
        /// Creates the authority with the users of the given file (name:password[:limit] lines;
        /// blank lines and lines starting with # are skipped), or user1/pass1 when path is null.
        /// </summary>
        public AuthorityService(string path)
        {
            if (path == null)
            {
                users.Add("user1", new KeyValuePair<string, int>("pass1", DefaultLimit));
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] fields = line.Trim().Split(':');
                if (fields.Length < 2)
                {
                    throw new FormatException("Not a name:password line: " + line);
                }
                int limit = fields.Length > 2 ? int.Parse(fields[2], CultureInfo.InvariantCulture) : DefaultLimit;
                users[fields[0]] = new KeyValuePair<string, int>(fields[1], limit);
            }
        }

        /// <summary>
        /// Hello: accepts the device and answers the authentication extensions it offered that
        /// this authority supports (all of them), plus AuthorizeEx.
        /// </summary>
        public byte[] Hello(SoapMessage message)
        {
            MFP_EXTENSIONS_TYPE offered = message.Part<MFP_EXTENSIONS_TYPE>("extensions");
            List<AUTH_EXTENSION_TYPE> supported = new List<AUTH_EXTENSION_TYPE>();
            if (offered != null && offered.authextension != null)
            {
                foreach (AUTH_EXTENSION_TYPE extension in offered.authextension)
                {
                    if (extension != null && !string.IsNullOrEmpty(extension.datatype))
                    {
                        supported.Add(NewExtension(extension.datatype));
                    }
                }
            }
            supported.Add(NewExtension("AuthorizeEx"));
            MFP_EXTENSIONS_TYPE answer = new MFP_EXTENSIONS_TYPE();
            answer.authextension = supported.ToArray();
            Program.Log("Hello: answered " + supported.Count + " extension(s)");
            return message.Response("set-extensions", answer);
        }

        /// <summary>
        /// Authenticate: checks the account id and the password element of the credentials'
        /// metadata; answers the user's ACL, or a fault for wrong credentials.
        /// </summary>
        public byte[] Authenticate(SoapMessage message)
        {
            CREDENTIALS_TYPE credentials = message.Part<CREDENTIALS_TYPE>("user-info");
            string account = credentials == null ? null : credentials.accountid;
            KeyValuePair<string, int> user;
            if (account == null || !users.TryGetValue(account, out user) || user.Key != PasswordOf(credentials))
            {
                Program.Log("Authenticate: refused " + account);
                throw new SoapFault(SoapFault.ClientCode, "Authentication failed: unknown user or wrong password.");
            }
            ACL_DOC_TYPE acl = new ACL_DOC_TYPE();
            acl.userinfo = new CREDENTIALS_BASE_TYPE();
            acl.userinfo.accountid = account;
            acl.mfpfeature = new ACL_MAIN_FEATURE_TYPE[Features.Length];
            for (int i = 0; i < Features.Length; i++)
            {
                acl.mfpfeature[i] = new ACL_MAIN_FEATURE_TYPE();
                acl.mfpfeature[i].sysname = Features[i];
                acl.mfpfeature[i].allow = true;
            }
            Program.Log("Authenticate: accepted " + account);
            return message.Response("xml-doc-acl", acl);
        }

        /// <summary>
        /// Authorize and AuthorizeEx: answer the limits of a known account, or a fault.
        /// </summary>
        public byte[] Authorize(SoapMessage message)
        {
            CREDENTIALS_BASE_TYPE credentials = message.Name == "AuthorizeEx"
                ? message.Part<CREDENTIALS_TYPE>("user-info")
                : message.Part<CREDENTIALS_BASE_TYPE>("user-info");
            JOBSETTINGS_TYPE settings = message.Part<JOBSETTINGS_TYPE>("job-settings");
            string account = credentials == null ? null : credentials.accountid;
            string mode = settings == null || settings.jobmode == null ? null : settings.jobmode.sysname;
            KeyValuePair<string, int> user;
            if (account == null || !users.TryGetValue(account, out user))
            {
                Program.Log(message.Name + ": refused " + account + " for " + mode);
                throw new SoapFault(SoapFault.ClientCode, "Authorization failed: unknown user " + account + ".");
            }
            LIMITS_DOC_TYPE limits = new LIMITS_DOC_TYPE();
            limits.actionforsuspendedjob = "CONTINUE";
            limits.limits = new LIMITS_TYPE[JobKinds.Length];
            for (int i = 0; i < JobKinds.Length; i++)
            {
                PROPERTY_LIMIT_TYPE colorLimit = new PROPERTY_LIMIT_TYPE();
                colorLimit.sysname = "color-mode";
                colorLimit.limit = new LIMIT_TYPE[ColorModes.Length];
                for (int j = 0; j < ColorModes.Length; j++)
                {
                    colorLimit.limit[j] = new LIMIT_TYPE();
                    colorLimit.limit[j].sysname = ColorModes[j];
                    colorLimit.limit[j].Value = user.Value.ToString(CultureInfo.InvariantCulture);
                }
                limits.limits[i] = new LIMITS_TYPE();
                limits.limits[i].sysname = JobKinds[i];
                limits.limits[i].property = new PROPERTY_LIMIT_TYPE[] { colorLimit };
            }
            Program.Log(message.Name + ": " + account + " may use " + user.Value + " pages for " + mode);
            return message.Response("xml-doc-limits", limits);
        }

        /// <summary>
        /// GetUserInfo: answers the login name, display name, e-mail address and class code of a
        /// known account as property elements, or a fault. The password is not checked: the
        /// simulator sends a placeholder there.
        /// </summary>
        public byte[] GetUserInfo(SoapMessage message)
        {
            GETUSERINFO_ARG_TYPE arg = message.Part<GETUSERINFO_ARG_TYPE>("arg");
            string account = arg == null || arg.userinfo == null ? null : arg.userinfo.accountid;
            if (account == null || !users.ContainsKey(account))
            {
                Program.Log("GetUserInfo: unknown " + account);
                throw new SoapFault(SoapFault.ClientCode, "Unknown user " + account + ".");
            }
            XmlDocument document = new XmlDocument();
            CREDENTIALS_TYPE answer = new CREDENTIALS_TYPE();
            answer.accountid = account;
            answer.metadata = new OPAQUE_DATA_TYPE();
            answer.metadata.Any = new XmlElement[]
            {
                NewProperty(document, "login-name", account),
                NewProperty(document, "display-name", account),
                NewProperty(document, "email-address", account + "@localhost"),
                NewProperty(document, "class-code", "0"),
            };
            Program.Log("GetUserInfo: " + account);
            return message.Response("user-info", answer);
        }

        /// <summary>
        /// The text of the password element in the credentials' metadata, or null.
        /// </summary>
        private static string PasswordOf(CREDENTIALS_TYPE credentials)
        {
            if (credentials.metadata == null || credentials.metadata.Any == null)
            {
                return null;
            }
            foreach (XmlElement element in credentials.metadata.Any)
            {
                if (element != null && element.LocalName == "password")
                {
                    return element.InnerText;
                }
            }
            return null;
        }

        private static AUTH_EXTENSION_TYPE NewExtension(string dataType)
        {
            AUTH_EXTENSION_TYPE extension = new AUTH_EXTENSION_TYPE();
            extension.datatype = dataType;
            return extension;
        }

        private static XmlElement NewProperty(XmlDocument document, string sysName, string value)
        {
            XmlElement property = document.CreateElement("property", SoapMessage.OsaNamespace);
            property.SetAttribute("sys-name", sysName);
            property.InnerText = value;
            return property;
        }
    }
}
