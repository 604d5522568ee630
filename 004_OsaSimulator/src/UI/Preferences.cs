/*
 * The simulator's preferences window. The proxy password is kept in User.config as the user typed
 * it (nothing in the simulator encrypts it), so DecryptString only turns it into the SecureString
 * its readers take.
 */
using System;
using System.Security;
using System.Windows.Forms;

namespace OsaSimulator.UI
{
    public class Preferences : Form
    {
        /// <summary>
        /// The stored password as a read-only SecureString; null or empty gives an empty one.
        /// </summary>
        public static SecureString DecryptString(string encryptedData)
        {
            SecureString secure = new SecureString();
            if (!String.IsNullOrEmpty(encryptedData))
            {
                foreach (char c in encryptedData)
                {
                    secure.AppendChar(c);
                }
            }
            secure.MakeReadOnly();
            return secure;
        }
    }
}
