/*
 * The message boxes of the simulator. Jobs, the EA session, the page proxy and the web service
 * operations ask for boxes on their own threads; Mono's Windows Forms must not measure and draw
 * text on two threads at once, so a box asked for on another thread is shown on the control
 * panel's thread, and the asking thread waits for the answer. The files of the OsaSimulator
 * namespaces reach this class by the name MessageBox before System.Windows.Forms.MessageBox.
 */
using System;
using System.Windows.Forms;

using OsaSimulator.Core;
using OsaSimulator.UI;

namespace OsaSimulator {
    /// <summary>
    /// Shows a System.Windows.Forms.MessageBox with the same text, caption, buttons, icon and
    /// owner, on the control panel's thread, and returns its answer.
    /// </summary>
    public static class MessageBox {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) {
            return ShowOnPanelThread(delegate { return System.Windows.Forms.MessageBox.Show(text, caption, buttons); });
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon) {
            return ShowOnPanelThread(delegate { return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon); });
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options) {
            return ShowOnPanelThread(delegate {
                return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options);
            });
        }

        /// <summary>
        /// Runs show on the panel's thread when the panel's window exists and the caller is another
        /// thread; boxes of the panel's own thread, and those shown before the panel's window exists
        /// (start-up errors), are shown where they are asked for.
        /// </summary>
        private static DialogResult ShowOnPanelThread(Func<DialogResult> show) {
            ControlPanel panel = Device.ControlPanel;
            if (panel == null || !panel.IsHandleCreated || !panel.InvokeRequired) {
                return show();
            }
            return (DialogResult)panel.Invoke(show);
        }
    }
}
