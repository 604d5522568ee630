/*
 * Adds or removes an event subscription. Subscribe checks the version and maps the event name to
 * an E_EVENT_ID_TYPE through GetEventType. It calls EventManager.Subscribe when action is true, or
 * Desubscribe when action is false, and then returns { result: true }.
 */
using System;
using OSARemotableTypes;
using System.Web.Script.Serialization;
using OsaSimulator.Core;



namespace OsaSimulator.WS
{
    class eOsaSubscribeOperation
    {
        private int eOsaVersion;

        public string Subscribe(int version, string evtType, string url, bool action)
        {
            JavaScriptSerializer oJSS = new JavaScriptSerializer();
            eOsaVersion = version;

            // Any version but 1 gives errCode "InvalidArgs" before any subscription changes.
            if (1 != eOsaVersion)
            {
                var sData = new { result = false, errCode = "InvalidArgs" };
                string strResult = oJSS.Serialize(sData);
                return strResult;
            }

            OSARemotableTypes.E_EVENT_ID_TYPE eventType = GetEventType(evtType);

            // true subscribes url to the event; false removes it.
            if (action)
            {
                // An OsaException while subscribing is swallowed, so the caller still receives
                // result true.
                try
                {
                    Core.Device.EventManager.Subscribe(eventType, url);
                }
                catch (OsaException)
                {
                }

            }
            else
            {
                  // Exceptions here are not caught and leave the method.
                  Core.Device.EventManager.Desubscribe(eventType, url);
             }

            var sData1 = new { result = true };
            string strResult1 = oJSS.Serialize(sData1);
            return strResult1;

        }

        /// <summary>
        /// Exact, case-sensitive match on the event name. Anything unlisted maps to
        /// ON_SYSTEM_ERROR, so "on_job_create" or a misspelt name subscribes to system errors.
        /// </summary>
        private OSARemotableTypes.E_EVENT_ID_TYPE GetEventType(string evtType)
        {
            switch (evtType)
            {
                case "ON_JOB_CREATE":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_JOB_CREATE;
                case "ON_JOB_EXECUTE":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_JOB_EXECUTE;
                case "ON_JOB_CANCEL":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_JOB_CANCEL;
                case "ON_JOB_CLOSE":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_JOB_CLOSE;
                case "ON_JOB_STARTED":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_JOB_STARTED;
                case "ON_JOB_COMPLETED":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_JOB_COMPLETED;
                case "ON_USER_LOGOUT":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_USER_LOGOUT;
                case "ON_SYSTEM_ERROR":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_SYSTEM_ERROR;
                case "ON_HKEY_PRESSED":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_HKEY_PRESSED;
                case "ON_MODE_EXITED":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_MODE_EXITED;
                case "ON_SCAN_COMPLETED":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_SCAN_COMPLETED;
                case "ON_FILE_TRANSFERRED":
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_FILE_TRANSFERRED;
                default:
                    return OSARemotableTypes.E_EVENT_ID_TYPE.ON_SYSTEM_ERROR;
            }
        }
    }
}
