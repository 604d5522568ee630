/*
 * Switches the simulated panel to a native screen. ShowMFPScreen rejects any version but 1 with
 * errCode "AccessDenied". Otherwise it passes mainscreen and subscreen as mainmode and submode to
 * UIProxy.ShowNativeScreen and returns result true.
 */
using System.Web.Script.Serialization;
using OsaSimulator.UI;

namespace OsaSimulator.WS
{
    class eOsaShowMFPScreenOperation
    {
        private int eOsaVersion;

        public string ShowMFPScreen(int version, string mainscreen, string subscreen)
        {
            JavaScriptSerializer oJSS = new JavaScriptSerializer();
            eOsaVersion = version;

            if (1 != eOsaVersion)
            {
                var tData = new { result = false, errCode = "AccessDenied" };
                string str = oJSS.Serialize(tData);
                return str;
            }

            UIProxy.ShowNativeScreen(new OSARemotableTypes.SCREEN_INFO_TYPE
            {
                mainmode = mainscreen,
                submode = subscreen
                       });


            var sData1 = new { result = true };
            string strResult1 = oJSS.Serialize(sData1);
            return strResult1;
        }
    }
}
