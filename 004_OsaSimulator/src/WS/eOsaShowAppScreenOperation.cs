/*
 * Shows an application page on the simulated panel. ShowAppScreen rejects any version but 1 with
 * errCode "AccessDenied"; otherwise it navigates the control panel browser to uri and returns
 * result true.
 */
using System.Web.Script.Serialization;


namespace OsaSimulator.WS
{
    class eOsaShowAppScreenOperation
    {
        private int eOsaVersion;

        public string ShowAppScreen(int version, string uri)
        {
            JavaScriptSerializer oJSS = new JavaScriptSerializer();
            eOsaVersion = version;


            if (1 != eOsaVersion)
            {
                var sData = new { result = false, errCode = "AccessDenied" };
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }

              // The uri is passed as given, with no check of its form.
              Core.Device.ControlPanel.NFbrowser.Navigate(uri);
      
            
                var sData1 = new { result = true };
                string strResult1 = oJSS.Serialize(sData1);
                return strResult1;

        }
    }
}
