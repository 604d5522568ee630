/*
 * Declares four simulator calls: a string lookup by name, two logging calls that report their
 * outcome as a bool, and a call with no arguments or result.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace OSARemotableTypes
{
    public interface IOsaSimulatorWS
    {
        string QueryConfig(string name);
        bool LogData(string name, string data);
        bool LogHeaders(string name, string headerString);
        void MakeDummyWebserviceCall();
    }

}//end of namespace OSARemotableTypes
