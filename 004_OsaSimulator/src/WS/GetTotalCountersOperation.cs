/*
 * Returns the simulated device's total counters in answer to a counters request, taking nothing
 * beyond the security header and build number.
 */
using System.Web.Services.Protocols;
using System.Security.Cryptography;
using System.Runtime.Remoting.Lifetime;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaDevice = OsaSimulator.Core.Device;

#pragma warning disable 1591 // In Visual Studio, disable warnings about undocumented public members.

namespace OsaSimulator.WS
{
    public class GetTotalCountersOperation : Operation
    {
        private OSA_JOB_ID_TYPE _JobId;

        public GetTotalCountersOperation(SecurityHeaderSurrogate sec,WSDL_BUILD_NUMBER_TYPE generic)
            : base(sec,generic)
        {
        }
        public override object Execute_Impl()
        {
            // Returns the device's Counters value directly, with no session or model checks.
            return OsaDevice.Counters;    
        }
    }
}
#pragma warning disable 1591 // In Visual Studio, disable warnings about undocumented public members.
