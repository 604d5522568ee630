/*
 * Turns the three-digit status code at the start of an HTTP response into a warning dialog for the
 * user. DisplayErrorMessage reads the first three characters. For each listed 4xx or 5xx code it
 * fetches the text stored under "HTTP" plus that code from Resource.ResourceManager and passes it
 * to ShowErrorMessage, which shows it modally over the device control panel. Any other prefix
 * shows nothing and is reported to the caller only through the return value.
 */
using System.Windows.Forms;
using log4net;

namespace OsaSimulator.UI
{
    class HTTPErrorHandler
    {
        /// <summary>
        /// Every member is static, so the private constructor means no instance is ever needed.
        /// </summary>
        private HTTPErrorHandler() { }

        /// <summary>
        /// Returns false when a dialog was shown and true when the prefix matches no listed code.
        /// For example, "404 Not Found" shows the HTTP404 text and returns false, while "200 OK"
        /// and "402 Payment Required" show nothing and return true. The response must begin with
        /// the code itself; with "HTTP/1.1 " in front, no case matches.
        /// </summary>
        public static bool DisplayErrorMessage(string response)
        {
            bool statusError = false;
            // The response needs at least three characters. A shorter string makes Substring throw
            // ArgumentOutOfRangeException and null throws NullReferenceException; neither is
            // caught here.
            string responseStatusCode = response.Substring(0, 3);
            string errorMessage;
            switch (responseStatusCode)
            {
                // Every case follows one pattern: build the key "HTTP" plus the code, then show
                // the text. Handling another code takes both a new case and a matching resource
                // entry.
                case "400"://BAD REQUEST
                    errorMessage = Resource.ResourceManager["HTTP400"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "401"://UNAUTHORIZED
                    errorMessage = Resource.ResourceManager["HTTP401"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "403"://FORBIDDEN
                    errorMessage = Resource.ResourceManager["HTTP403"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "404"://NOT FOUND
                    errorMessage = Resource.ResourceManager["HTTP404"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "405"://METHOD NOT ALLOWED
                    errorMessage = Resource.ResourceManager["HTTP405"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "406"://NOT ACCEPTABLE
                    errorMessage = Resource.ResourceManager["HTTP406"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "407"://PROXY AUTHENTICATION REQUIRED
                    errorMessage = Resource.ResourceManager["HTTP407"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "408"://REQUEST TIME-OUT
                    errorMessage = Resource.ResourceManager["HTTP408"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "409"://CONFLICT
                    errorMessage = Resource.ResourceManager["HTTP409"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "410"://GONE
                    errorMessage = Resource.ResourceManager["HTTP410"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "411"://LENGTH REQUIRED
                    errorMessage = Resource.ResourceManager["HTTP411"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "412"://PRECONDITION FAILED
                    errorMessage = Resource.ResourceManager["HTTP412"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "413"://REQUEST ENTITY TOO LARGE
                    errorMessage = Resource.ResourceManager["HTTP413"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "414"://REQUEST-URI TOO LARGE
                    errorMessage = Resource.ResourceManager["HTTP414"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "415"://UNSUPPORTED MEDIA TYPE
                    errorMessage = Resource.ResourceManager["HTTP415"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "500"://INTERNAL SERVER ERROR
                    errorMessage = Resource.ResourceManager["HTTP500"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "501"://NOT IMPLEMENTED
                    errorMessage = Resource.ResourceManager["HTTP501"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "502"://BAD GATEWAY
                    errorMessage = Resource.ResourceManager["HTTP502"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "503"://SERVICE UNAVAILABLE
                    errorMessage = Resource.ResourceManager["HTTP503"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "504"://GATEWAY TIMEOUT
                    errorMessage = Resource.ResourceManager["HTTP504"];
                    ShowErrorMessage(errorMessage);
                    break;
                case "505"://HTTP VERSION NOT SUPPORTED
                    errorMessage = Resource.ResourceManager["HTTP505"];
                    ShowErrorMessage(errorMessage);
                    break;
                default:
                    // This is the only path that sets the flag, so true always means no dialog
                    // appeared.
                    statusError = true;
                    break;
            }
            return statusError;
        }

        /// <summary>
        /// MessageBox.Show blocks until the user presses OK, so DisplayErrorMessage does not return
        /// before the dialog closes. Passing the control panel as owner keeps the dialog above it.
        /// The title comes from Generic.ApplicationTitle, and the final 0 means no extra
        /// MessageBoxOptions.
        /// </summary>
        private static void ShowErrorMessage(string message)
        {
            MessageBox.Show(
                OsaSimulator.Core.Device.ControlPanel,
                message,
                Generic.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button1,
                0
            );
        } 
    }
}
