/*
 * Shows JavaScript debugging state from the control panel's NFBrowser and sends breakpoint
 * settings and step commands back to it. Static handlers attached to the browser's events act on
 * activeWindow, the last window constructed, and do nothing until SubscribeEvents sets Active.
 * Call and return events push and pop callStack, assignments update varStack at the top call's
 * depth, and a breakpoint event enables the step buttons and fills the variables grid. Console,
 * source and clearing work lock on activeWindow. A separate subscribe pair routes alert, prompt,
 * confirm and authentication requests to modal dialogs and writes their results back to the
 * browser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using log4net;
using NFWrapper;

namespace OsaSimulator.UI
{
    public class JavascriptDebugger : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set false after the first save, so only the first Save dialog of the process starts in
        /// the user's Personal folder and later dialogs use their own default location.
        /// </summary>
        private static bool firstTimeSaveConsoleOuput = true;

        /// <summary>
        /// Size of the name history: RefreshComboBox keeps at most this many combo items and writes
        /// identifiers indexes 0 to MaxHistory - 1.
        /// </summary>
        private const int MaxHistory = 20;
        /// <summary>
        /// Rows added by the constructor; the first UpdateVars call removes all but one of them,
        /// because gridEmpty starts false.
        /// </summary>
        private const int INITIAL_VARS = 100;

        /// <summary>
        /// Static, so the name history outlives a closed window and seeds the combo box of the next
        /// one; null or empty entries are skipped when seeding.
        /// </summary>
        private static string[] identifiers;

        /// <summary>
        /// Set by ClearVariablesGrid and reset only when UpdateVars finds at least one record for
        /// the depth, so a grid that is already blank is not cleared again.
        /// </summary>
        bool gridEmpty = false;
        /// <summary>
        /// Exposed through CloseDelay; EnableBreak sets it to 2000 while the step buttons are
        /// enabled and to 500 otherwise.
        /// </summary>
        static int closeDelay;

        /// <summary>
        /// Target of every static handler and of Lock/Unlock; the constructor assigns it, so the
        /// last window created receives the events, and Dispose sets it to null.
        /// </summary>
        static private JavascriptDebugger activeWindow;
        /// <summary>
        /// Records pushed by function call events and popped by return events; the top record's
        /// Depth is the depth used for new variables and for the grid.
        /// </summary>
        internal Stack<CallRecord> callStack = null;
        /// <summary>
        /// Variables tagged with the depth at which they were assigned; a return event pops entries
        /// from the top while their depth is at least the returning call's depth.
        /// </summary>
        internal Stack<VarRecord> varStack = null;

        /// <summary>
        /// True from a breakpoint event until a clear-highlight event; UpdateVars fills the grid
        /// only while it is true.
        /// </summary>
        bool breaking = false;
        /// <summary>
        /// Gate checked by every browser handler; set by SubscribeEvents and cleared by
        /// UnsubscribeEvents, StopDebugging and Dispose.
        /// </summary>
        static bool active = false;
        /// <summary>
        /// Guards SubscribeJSDispEvents so the dialog handlers are attached once, until
        /// UnSubscribeJSDispEvents resets it.
        /// </summary>
        static bool jsDlgSubscribe = false;

        public static int CloseDelay
        {
            get { return closeDelay; }
        }

        /// <summary>
        /// Registers itself as activeWindow at once, before any subscription, and leaves Active
        /// false so browser events are ignored until SubscribeEvents runs. The fixed 800 by 600
        /// size replaces the designer's client size.
        /// </summary>
        public JavascriptDebugger()
        {
            InitializeComponent();
            activeWindow = this;

            // Initialize window variables
            btnClear.Enabled = false;
            btnSave.Enabled = false;
            EnableBreak(false);

            labelVarName.Enabled = checkBreakByName.Checked;
            comboVarName.Enabled = checkBreakByName.Checked;

            callStack = new Stack<CallRecord>();
            varStack = new Stack<VarRecord>();

            this.Width = 800;
            this.Height = 600;

            Active = false;

            // Only the first window allocates the history; later windows reuse the static array
            // and list its non-empty names.
            if (identifiers == null)
            {
                identifiers = new string[MaxHistory];
            }

            foreach (string name in identifiers)
            {
                if (!String.IsNullOrEmpty(name))
                {
                    comboVarName.Items.Add(name);
                }
            }

            dataGridVariables.ScrollBars = System.Windows.Forms.ScrollBars.Both;

            // Pre-generate rows since it is a bit expensive to do it later
            dataGridVariables.Rows.Add(INITIAL_VARS);

            closeDelay = 500;
        }

        /// <summary>
        /// Reads the control panel's browser on each access instead of caching it, so the static
        /// handlers and unsubscribe methods use whatever object the panel currently holds.
        /// </summary>
        protected static NFBrowser Browser
        {
            get { return Core.Device.ControlPanel.NFbrowser; }
        }

        public static bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public static bool JSDlgSubscribe
        {
            get { return jsDlgSubscribe; }
            set { jsDlgSubscribe = value; }
        }

        /// <summary>
        /// The step and continue buttons are usable only while the browser is stopped:
        /// OnJavascriptBreakpoint enables them, and each step button disables them again right
        /// after sending its command.
        /// </summary>
        private void EnableBreak(bool enable)
        {
            btnContinue.Enabled = enable;
            btnNext.Enabled = enable;
            btnStepIn.Enabled = enable;
            btnStepOut.Enabled = enable;
            if (enable)
            {
                closeDelay = 2000;
            }
            else
            {
                closeDelay = 500;
            }
        }

        /// <summary>
        /// Takes the window lock so the console cannot be emptied while OnJavascriptTrace is
        /// appending to it; Save is disabled along with Clear because there is nothing left to
        /// write.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            Lock();
            textConsoleOutput.Text = String.Empty;
            btnClear.Enabled = false;
            btnSave.Enabled = false;
            Unlock();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            
            saveFileDialog.Filter = Generic.JsDbgFileSaveExtFilter;
            saveFileDialog.FilterIndex = 1;

            if (firstTimeSaveConsoleOuput)
            {
                firstTimeSaveConsoleOuput = false;
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            DialogResult dialogResult = saveFileDialog.ShowDialog();
            // The dialog is disposed on the next line, so its FileName is copied out first.
            string fileName = saveFileDialog.FileName;
            saveFileDialog.Dispose();
            
            // Cancel, or OK with an empty name, saves nothing.
            if ((dialogResult != DialogResult.OK) || (String.IsNullOrEmpty(fileName)))
            {
                return;
            }

            SaveConsoleOutput(fileName);
        }

        /// <summary>
        /// Writes a snapshot of the console text, replacing any existing file. An empty name is
        /// rejected with ArgumentNullException just like null. The listed file-system exceptions
        /// are logged and shown in an error box owned by this window; any other exception
        /// propagates to the caller.
        /// </summary>
        private void SaveConsoleOutput(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            string saveString = textConsoleOutput.Text;
            Exception exception = null;
            bool isErrorOccured = false;

            try
            {
                // The existing file is deleted before a new one is created, so the saved file
                // holds only this snapshot.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                using (StreamWriter streamWriter = File.CreateText(fileName))
                {
                    streamWriter.Write(saveString);
                }
            }
            catch (ArgumentException ex)
            {
                exception = ex;
                isErrorOccured = true;
            }
            catch (UnauthorizedAccessException ex)
            {
                exception = ex;
                isErrorOccured = true;
            }
            catch (DirectoryNotFoundException ex)
            {
                exception = ex;
                isErrorOccured = true;
            }
            catch (PathTooLongException ex)
            {
                exception = ex;
                isErrorOccured = true;
            }
            catch (IOException ex)
            {
                exception = ex;
                isErrorOccured = true;
            }
            catch (NotSupportedException ex)
            {
                exception = ex;
                isErrorOccured = true;
            }
            finally
            {
                // Logging and the message box happen in finally, after the writer is closed, and
                // only when one of the catch blocks recorded an exception.
                if (isErrorOccured)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error(exception.Message, exception);
                    }

                    MessageBox.Show(this, exception.Message, Generic.ApplicationTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1, 0);
                }
            }
        }

        /// <summary>
        /// Each step button writes its own code to JsButtonClicked: Continue 1, Step In 2, Next 3,
        /// Step Out 4. SubscribeEvents writes 0 and UnsubscribeEvents writes 1. The buttons are
        /// disabled right away and stay so until the next breakpoint event.
        /// </summary>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            Browser.JsButtonClicked = 1;
            EnableBreak(false);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Browser.JsButtonClicked = 3;
            EnableBreak(false);
        }

        private void btnStepIn_Click(object sender, EventArgs e)
        {
            Browser.JsButtonClicked = 2;
            EnableBreak(false);
        }

        private void btnStepOut_Click(object sender, EventArgs e)
        {
            Browser.JsButtonClicked = 4;
            EnableBreak(false);
        }

        /// <summary>
        /// Pushes both the flag and the current name, so the browser gets a name typed before the
        /// box was ticked; focus moves to the name box only when enabling.
        /// </summary>
        private void checkBreakByName_CheckedChanged(object sender, EventArgs e)
        {
            labelVarName.Enabled = checkBreakByName.Checked;
            comboVarName.Enabled = checkBreakByName.Checked;
            Browser.BreakByName = checkBreakByName.Checked;
            Browser.JsBreakName = comboVarName.Text;
            if (checkBreakByName.Checked)
            {
                comboVarName.Focus();
            }
        }

        private void checkBreakError_CheckedChanged(object sender, EventArgs e)
        {
            Browser.BreakByError = checkBreakError.Checked;
        }

        /// <summary>
        /// Every edit of the name is forwarded, whether or not break-by-name is ticked.
        /// </summary>
        private void comboVarName_TextChanged(object sender, EventArgs e)
        {
            Browser.JsBreakName = comboVarName.Text;
        }

        /// <summary>
        /// Attaches the static handlers to the panel's browser and copies the window's current
        /// break settings to Browser, then sets Active so the handlers start acting.
        /// JsButtonClicked is reset to 0 before activation. A null panel throws
        /// ArgumentNullException.
        /// </summary>
        public void SubscribeEvents(ControlPanel panel)
        {
            if (panel == null)
            {
                throw new ArgumentNullException("panel");
            }

            panel.NFbrowser.JavascriptTrace += new JavascriptEventHandler(OnJavascriptTrace);
            panel.NFbrowser.JavascriptSource += new JavascriptEventHandler(OnJavascriptSource);
            panel.NFbrowser.JavascriptAssignVars += new JavascriptEventHandler(OnJavascriptAssignVars);
            panel.NFbrowser.JavascriptFunctionCall += new JavascriptEventHandler(OnJavascriptFunctionCall);
            panel.NFbrowser.JavascriptFunctionRet += new JavascriptEventHandler(OnJavascriptFunctionRet);
            panel.NFbrowser.JavascriptBreakpoint += new EventHandler(OnJavascriptBreakpoint);
            panel.NFbrowser.JavascriptClearHighlight += new EventHandler(OnJavascriptClearHighlight);
            panel.NFbrowser.JsBreakName = comboVarName.Text;

            Browser.JsButtonClicked = 0;
            Browser.JsBreakName = comboVarName.Text;
            Browser.BreakByName = checkBreakByName.Checked;
            Browser.BreakByError = checkBreakError.Checked;
            Active = true;
        }

        /// <summary>
        /// Static counterpart of SubscribeEvents, run under the window lock: it clears the break
        /// settings, writes 1 to JsButtonClicked, the code Continue also sends, and sets Active
        /// false before detaching. Removing a newly created delegate works because delegates to the
        /// same static method compare equal. Lock needs activeWindow to be non-null, since
        /// Monitor.Enter throws on a null object.
        /// </summary>
        public static void UnsubscribeEvents()
        {
            Lock();
            Browser.BreakByName = false;
            Browser.BreakByError = false;
            Browser.JsBreakName = String.Empty;
            Browser.JsButtonClicked = 1;
            Active = false;

            Browser.JavascriptTrace -= new JavascriptEventHandler(OnJavascriptTrace);
            Browser.JavascriptSource -= new JavascriptEventHandler(OnJavascriptSource);
            Browser.JavascriptAssignVars -= new JavascriptEventHandler(OnJavascriptAssignVars);
            Browser.JavascriptFunctionCall -= new JavascriptEventHandler(OnJavascriptFunctionCall);
            Browser.JavascriptFunctionRet -= new JavascriptEventHandler(OnJavascriptFunctionRet);
            Browser.JavascriptBreakpoint -= new EventHandler(OnJavascriptBreakpoint);
            Browser.JavascriptClearHighlight -= new EventHandler(OnJavascriptClearHighlight);

            Unlock();
        }

        /// <summary>
        /// Attaches the four dialog handlers once; while JSDlgSubscribe is true the call does
        /// nothing, and the null check on panel is skipped too.
        /// </summary>
        public static void SubscribeJSDispEvents(ControlPanel panel)
        {
            if (JSDlgSubscribe == false)
            {   
                if (panel == null)
                {
                    throw new ArgumentNullException("panel");
                }

                panel.NFbrowser.JSDispAlert += new JSDialogEventHandler(OnJsDispShowAlert);
                panel.NFbrowser.JSDispPrompt += new JSDialogEventHandler(OnJsDispShowPrompt);
                panel.NFbrowser.JSDispConfirm += new JSDialogEventHandler(OnJsDispConfirm);
                panel.NFbrowser.JSDispAuthentication += new EventHandler(OnJsDispAuthentication);
                JSDlgSubscribe = true;
            }
        }

        /// <summary>
        /// JSDlgSubscribe is reset here, so a later SubscribeJSDispEvents call attaches the
        /// handlers again.
        /// </summary>
        public static void UnSubscribeJSDispEvents()
        {
            Browser.JSDispAlert -= new JSDialogEventHandler(OnJsDispShowAlert);
            Browser.JSDispPrompt -= new JSDialogEventHandler(OnJsDispShowPrompt);
            Browser.JSDispAuthentication -= new EventHandler(OnJsDispAuthentication);
            Browser.JSDispConfirm -= new JSDialogEventHandler(OnJsDispConfirm);
            JSDlgSubscribe = false;
        }

        /// <summary>
        /// Stores the message on the control panel before the dialog is created, then blocks on the
        /// modal dialog; nothing is written back to the browser.
        /// </summary>
        public static void OnJsDispShowAlert(object sender, JSDialogEventArgs e)
        {
            string s = e.Message;
            Core.Device.ControlPanel.AlertValue = s;
            AlertDialog alertDialog = new AlertDialog();
            alertDialog.ShowDialog();
            alertDialog.Dispose();
        }

        /// <summary>
        /// Result codes written to the browser: 1 with the typed text when OK is pressed and the
        /// input is non-null, 2 with the literal text "null" when the dialog ends any other way. OK
        /// with a null input writes nothing.
        /// </summary>
        public static void OnJsDispShowPrompt(object sender, JSDialogEventArgs e)
        {
            string s = e.Message;
            Core.Device.ControlPanel.PropmtValue = s;
            PromptDialog prompt = new PromptDialog();
            if (DialogResult.OK == prompt.ShowDialog())
            {
                if (prompt.PromptInputMessage != null)
                {
                    Browser.PropmtDlgResult = 1;
                    Browser.PromptMessage = prompt.PromptInputMessage;
                }
            }
            else
            {
                Browser.PropmtDlgResult = 2;
                Browser.PromptMessage = "null";
            }
            prompt.Dispose();
        }

        /// <summary>
        /// On OK with both fields non-null, the name, password, checkbox state (1 checked, 0 not)
        /// and result 1 are written; any non-OK result writes 2. OK with a missing field leaves all
        /// browser values unchanged.
        /// </summary>
        public static void OnJsDispAuthentication(object sender, EventArgs e)
        {
            HTTPAuthenticationDialog authdlg = new HTTPAuthenticationDialog();
            if (DialogResult.OK == authdlg.ShowDialog())
            {
                if ((authdlg.HTTPAuthUsrName != null) && (authdlg.HTTPAuthPwd != null))
                {
                    Browser.HttpAuthUsrName = authdlg.HTTPAuthUsrName;
                    Browser.HttpAuthUsrPwd = authdlg.HTTPAuthPwd;
                    if (authdlg.HTTPAuthCheckBoxResult)
                    {
                        Browser.HttpAuthCheckBoxResult = 1;
                    }
                    else
                    {
                        Browser.HttpAuthCheckBoxResult = 0;
                    }
                    Browser.HttpAuthResult = 1;
                }
            }
            else
            {
                Browser.HttpAuthResult = 2;
            }
            authdlg.Dispose();
        }

        /// <summary>
        /// The result is 1 for OK and 2 for any other dialog result, so closing the dialog counts
        /// as a refusal.
        /// </summary>
        public static void OnJsDispConfirm(object sender, JSDialogEventArgs e)
        {
            string s = e.Message;
            Core.Device.ControlPanel.ConfirmValue = s;
            ConfirmDialog confirm = new ConfirmDialog();

            if (DialogResult.OK == confirm.ShowDialog())
            {
                Browser.ConfirmDlgResult = 1;
            }
            else
            {
                Browser.ConfirmDlgResult = 2;
            }
            confirm.Dispose();
        }

        /// <summary>
        /// Ends the break state: resets the source text to black on white, restores the user's
        /// selection and sets breaking false, which makes the next UpdateVars leave the grid blank.
        /// </summary>
        private static void OnJavascriptClearHighlight(object sender, EventArgs e)
        {
            if (!Active)
            {
                return;
            }

            // Save selection
            int start = activeWindow.richTextSourceCode.SelectionStart;
            int length = activeWindow.richTextSourceCode.SelectionLength;

            // Remove highlight
            activeWindow.richTextSourceCode.Select(0, activeWindow.richTextSourceCode.Text.Length - 1);
            activeWindow.richTextSourceCode.SelectionColor = Color.Black;
            activeWindow.richTextSourceCode.SelectionBackColor = Color.White;

            // Restore selection
            activeWindow.richTextSourceCode.Select(start, length);
            
            // Send primary simulator window to front if the Javascript
            // debug window is active
            if (activeWindow.Focused)
            {
                Core.Device.ControlPanel.BringToFront();
                Core.Device.ControlPanel.Activate();
            }

            activeWindow.breaking = false;
        }

        /// <summary>
        /// breaking is set before UpdateVars because UpdateVars returns right after clearing the
        /// grid when breaking is false. RefreshComboBox runs first, so the current text of the name
        /// box moves to the top of the history.
        /// </summary>
        private static void OnJavascriptBreakpoint(object sender, EventArgs e)
        {
            if (!Active)
            {
                return;
            }
            
            if (activeWindow == null)
            {
                return;
            }

            activeWindow.RefreshComboBox();
            activeWindow.EnableBreak(true);
            activeWindow.breaking = true;
            // Variables are shown for the innermost recorded call. With no call recorded, the
            // depth-0 variables are shown.
            int depth = 0;
            if (activeWindow.callStack.Count > 0)
            {
                depth = activeWindow.callStack.Peek().Depth;
            }
            activeWindow.UpdateVars(depth);
        }

        /// <summary>
        /// Moves the current text to the top of the combo box, drops empty items and duplicates of
        /// it, and copies up to MaxHistory names into the static identifiers array. Example with
        /// current "b" and items [a, b, c]: "a" goes to identifiers[1], "b" is removed, "c" goes to
        /// identifiers[2], then "b" is inserted at 0, giving [b, a, c].
        /// </summary>
        private void RefreshComboBox()
        {
            uint i = 0;
            string current = comboVarName.Text;

            if (comboVarName.Items == null)
            {
                return;
            }

            identifiers[0] = current;
            while (i < comboVarName.Items.Count)
            {
                string item = comboVarName.Items[(int)i] as string;
                
                if ((string.IsNullOrEmpty(item)) || (item == current))
                {
                    // Continues without advancing i, because RemoveAt shifts the next item into
                    // the same index.
                    comboVarName.Items.RemoveAt((int)i);
                    continue;
                }

                // Once i reaches MaxHistory the copy stops, since identifiers has no index
                // MaxHistory; the surplus items are trimmed by the loop below.
                if (++i >= MaxHistory)
                {
                    break;
                }

                identifiers[i] = item;
            }

            comboVarName.Items.Insert(0, current);

            while (comboVarName.Items.Count > MaxHistory)
            {
                comboVarName.Items.RemoveAt(MaxHistory);
            }
        }

        /// <summary>
        /// Ignores the event when no call is recorded. Otherwise it pops the returning call and
        /// every variable on top of varStack whose depth is at least that call's depth, stopping at
        /// the first shallower or null record. Example: returning from depth 3 with depths [3, 3,
        /// 2] on top pops the two depth-3 entries and keeps the depth-2 one.
        /// </summary>
        private static void OnJavascriptFunctionRet(object sender, JavascriptEventArgs e)
        {
            if (!Active)
            {
                return;
            }
            
            if (activeWindow == null)
            {
                return;
            }

            if (activeWindow.callStack.Count == 0)
            {
                return;
            }

            CallRecord call = activeWindow.callStack.Pop();
            while (activeWindow.varStack.Count > 0)
            {
                VarRecord var = activeWindow.varStack.Peek();
                if ((var == null) || (var.Depth < call.Depth))
                {
                    break;
                }
                activeWindow.varStack.Pop();
            }

            // Update local vars - up one level
            activeWindow.UpdateVars(e.Length - 1);
        }

        /// <summary>
        /// e.Length is stored as the new call's Depth and also passed to UpdateVars, so the grid
        /// switches to that depth.
        /// </summary>
        private static void OnJavascriptFunctionCall(object sender, JavascriptEventArgs e)
        {
            if (!Active)
            {
                return;
            }
            
            if (activeWindow == null)
            {
                return;
            }

            // Push a new call on the call stack
            CallRecord call = new CallRecord(e.Name, e.Length);
            activeWindow.callStack.Push(call);

            // Update local vars
            activeWindow.UpdateVars(e.Length);
        }

        /// <summary>
        /// Assignments are recorded at the depth of the top call, or 0 when no call is recorded. An
        /// existing record with the same name and depth gets the new value; otherwise a new record
        /// is pushed. The grid is redrawn only when something changed, so assigning an equal value
        /// again costs no redraw.
        /// </summary>
        private static void OnJavascriptAssignVars(object sender, JavascriptEventArgs e)
        {
            if (!Active)
            {
                return;
            }
            
            if (activeWindow == null)
            {
                return;
            }

            bool varMatched = false;
            bool varChanged = false;

            int depth = 0;
            if (activeWindow.callStack.Count > 0)
            {
                depth = activeWindow.callStack.Peek().Depth;
            }

            if (activeWindow.varStack.Count > 0)
            {
                // The scan does not stop at the first match, so every record with this name and
                // depth is updated.
                foreach (VarRecord var in activeWindow.varStack)
                {
                    if ((var.Name == e.Name) &&
                        (var.Depth == depth))
                    {
                        if (var.Value != e.Value)
                        {
                            var.Value = e.Value;
                            varChanged = true;
                        }

                        varMatched = true;
                    }
                }
            }

            if (!varMatched)
            {
                // Add a new variable
                VarRecord var = new VarRecord(e.Name, e.Value, depth);

                activeWindow.varStack.Push(var);
                varChanged = true;
            }

            if (varChanged)
            {
                activeWindow.UpdateVars(depth);
            }
        }

        private static void OnJavascriptTrace(object sender, JavascriptEventArgs e)
        {
            if (!Active)
            {
                return;
            }

            if (activeWindow == null)
            {
                return;
            }

            // Console output is appended only under the window lock, so it cannot interleave with
            // Clear (which takes the same lock). Active and activeWindow are checked again after
            // taking it because Dispose can clear both in between. Those early returns release the
            // monitor first.
            JavascriptDebugger locked = activeWindow;
            Monitor.Enter(locked);

            if ((activeWindow == null) || 
                (!Active))
            {
                Monitor.Exit(locked);
                return;
            }
            
            activeWindow.textConsoleOutput.Text += e.Value;

            // A SelectionStart of -1 would throw, so an empty box uses 0; otherwise the caret goes
            // to the last character.
            if (activeWindow.textConsoleOutput.Text.Length == 0)
            {
                activeWindow.textConsoleOutput.SelectionStart = 0;
            }
            else
            {
                activeWindow.textConsoleOutput.SelectionStart = activeWindow.textConsoleOutput.Text.Length - 1;
            }

            activeWindow.textConsoleOutput.SelectionLength = 0;

            // Output now exists, so Clear and Save become usable; btnClear_Click and
            // ClearJavascriptWindow disable them again.
            activeWindow.btnClear.Enabled = true;
            activeWindow.btnSave.Enabled = true;

            Monitor.Exit(locked);
        }

        private static void OnJavascriptSource(object sender, JavascriptEventArgs e)
        {
            if (!Active)
            {
                return;
            }
            
            if (activeWindow == null)
            {
                return;
            }

            // Same pattern as the trace handler. The second check catches a window that was
            // disposed or deactivated while this thread waited for the lock, and returning there
            // releases the monitor first.
            JavascriptDebugger locked = activeWindow;
            Monitor.Enter(locked);

            if ((activeWindow == null) || 
                (!Active))
            {
                Monitor.Exit(locked);
                return;
            }

            //1) Save our current selection info
            int selectionStart = activeWindow.richTextSourceCode.SelectionStart;
            int selectionLength = activeWindow.richTextSourceCode.SelectionLength;            
            
            //2) Clear the textbox and highlighted text
            activeWindow.richTextSourceCode.Text = String.Empty;
            activeWindow.richTextSourceCode.SelectionColor = Color.Black;
            activeWindow.richTextSourceCode.SelectionBackColor = Color.White;

            //3) Update the text to input string
            activeWindow.richTextSourceCode.Text = e.Value;

            //4) Update highlighting
            activeWindow.richTextSourceCode.Select(e.Start, e.Length);
            // The current range is drawn white on red and scrolled into view before step 5 puts
            // back the user's own selection.
            activeWindow.richTextSourceCode.SelectionColor = Color.White;
            activeWindow.richTextSourceCode.SelectionBackColor = Color.Red;
            activeWindow.richTextSourceCode.ScrollToCaret();

            //5) Reset our saved selection info.
            activeWindow.richTextSourceCode.Select(selectionStart, selectionLength);            
            
            //6) If the primary simulator window is active, bring the Javascript debug window
            //to the front so we can see the current line being executed
            if (Core.Device.ControlPanel.Focused)
            {
                activeWindow.BringToFront();
            }

            Monitor.Exit(locked);
        }

        /// <summary>
        /// Removes the top row RowCount - 1 times so exactly one row remains, then blanks it with a
        /// space. Example: with 100 rows, 99 are removed. Does nothing while Active is false.
        /// </summary>
        private void ClearVariablesGrid()
        {
            if (!Active)
            {
                return;
            }

            for (int i = dataGridVariables.RowCount - 1, j = 0; j < i; ++j)
            {
                dataGridVariables.Rows.RemoveAt(0);
            }
            dataGridVariables.Rows[0].Cells[0].Value = " ";
            dataGridVariables.Rows[0].Cells[1].Value = " ";

            gridEmpty = true;
        }

        /// <summary>
        /// Redraws the grid for one depth. A non-empty grid is cleared first; if depth is negative
        /// or no break is in progress, it stays blank. Otherwise rows are sized to the count of
        /// records at that depth and filled in Stack enumeration order, most recently pushed first.
        /// Example: three records at depth 1 leave one row after clearing, two are added, and rows
        /// 0 to 2 get names and values.
        /// </summary>
        private void UpdateVars(int depth)
        {
            if (!Active)
            {
                return;
            }

            try
            {                
                if (!gridEmpty)
                {
                    // The grid is hidden while rows are removed and added; finally shows it again
                    // on every path, including the early return and the caught exceptions.
                    dataGridVariables.Visible = false;
                    ClearVariablesGrid();
                }

                if ((depth < 0) || (!breaking))
                {
                    return;
                }

                dataGridVariables.Visible = false;

                int i = 0;
                foreach (VarRecord var in varStack)
                {
                    if (var.Depth == depth)
                        ++i;
                }

                // gridEmpty stays true when no record matches, so the next call skips the clear
                // and reuses the single blank row.
                if (i > 0)
                {
                    gridEmpty = false;
                }

                dataGridVariables.Visible = true;
                if (i > 1)
                {
                    dataGridVariables.Rows.Add(i - 1);
                }

                dataGridVariables.Visible = false;

                int k = 0;
                if (varStack.Count > 0)
                {
                    foreach (VarRecord var in varStack)
                    {
                        if (var.Depth == depth)
                        {
                            dataGridVariables.Rows[k].ReadOnly = true;
                            dataGridVariables.Rows[k].Cells[0].Value = var.Name;
                            dataGridVariables.Rows[k].Cells[1].Value = var.Value;
                            ++k;
                        }
                    }
                }
            }

            catch (ArgumentOutOfRangeException ex)
            {
                // Indexing and grid-state errors are only logged; the method still returns
                // normally.
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            
            catch (InvalidOperationException ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
            }
            
            finally
            {
                dataGridVariables.Visible = true;
            }
        }

        /// <summary>
        /// Row deletion by the user is cancelled, so the grid changes only through UpdateVars and
        /// ClearVariablesGrid.
        /// </summary>
        private void dataGridVariables_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Only a user close while debugging is intercepted: the control panel's
        /// EnableJSDebugInNetFrontBrowser is asked to turn debugging off with a warning text, and a
        /// false result cancels the close. The open-window text is chosen when the panel's first
        /// owned form is Preferences.
        /// </summary>
        private void JavascriptDebugger_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!Active)
            {
                return;
            }

            if (e.CloseReason == CloseReason.UserClosing)
            {
                string warningMessageString = Generic.JsDbgWarningCloseDebugWindow;

                if ((Core.Device.ControlPanel.OwnedForms != null) &&
                    (Core.Device.ControlPanel.OwnedForms.Length > 0) && 
                    (Core.Device.ControlPanel.OwnedForms[0] is Preferences))
                {
                    warningMessageString = Generic.JsDbgWarningOpenDebugWindow;
                }

                if (!Core.Device.ControlPanel.EnableJSDebugInNetFrontBrowser(false, warningMessageString))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// True between a breakpoint event and the next clear-highlight event.
        /// </summary>
        public bool IsBreaking()
        {
            return breaking;
        }

        /// <summary>
        /// Active is cleared first so browser handlers stop acting at once. Because
        /// ClearVariablesGrid returns when Active is false, the ClearJavascriptWindow call here
        /// empties the text, buttons and stacks but leaves the grid rows as they are.
        /// </summary>
        public void StopDebugging()
        {
            Active = false;
            UnsubscribeEvents();
            EnableBreak(false);
            ClearJavascriptWindow();
        }

        /// <summary>
        /// Resets the console, source view, buttons, grid and both stacks under the window lock, so
        /// no trace or source handler can write in between. Returns at once when activeWindow is
        /// null.
        /// </summary>
        public void ClearJavascriptWindow()
        {
            if (activeWindow == null)
            {
                return;
            }

            Lock();
            textConsoleOutput.Text = String.Empty;
            textConsoleOutput.SelectionStart = 0;
            richTextSourceCode.Text = String.Empty;
            richTextSourceCode.SelectionStart = 0;
            btnClear.Enabled = false;
            btnSave.Enabled = false;
            ClearVariablesGrid();
            callStack.Clear();
            varStack.Clear();
            Unlock();
        }

        /// <summary>
        /// Lock and Unlock use activeWindow, not this, as the monitor object, which is the same
        /// object the trace and source handlers lock on; each Lock must be matched by Unlock on the
        /// same thread.
        /// </summary>
        static private void Lock()
        {
            System.Threading.Monitor.Enter(activeWindow);
        }

        static private void Unlock()
        {
            System.Threading.Monitor.Exit(activeWindow);
        }

        /// <summary>
        /// Under the window lock, active and activeWindow are cleared, so handlers that take the
        /// lock afterwards find them unset and return. This cleanup and the stack clearing run only
        /// when disposing with a non-null components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            JavascriptDebugger window = activeWindow;
            if (disposing && (components != null))
            {
                Monitor.Enter(window);

                active = false;

                activeWindow = null;

                Monitor.Exit(window);

                varStack.Clear();
                callStack.Clear();

                components.Dispose();
            }
            base.Dispose(disposing);

            window = null;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JavascriptDebugger));
            this.splitContainerConsole = new System.Windows.Forms.SplitContainer();
            this.groupBreakPointSettings = new System.Windows.Forms.GroupBox();
            this.splitContainerBreakPoint = new System.Windows.Forms.SplitContainer();
            this.btnStepOut = new System.Windows.Forms.Button();
            this.btnStepIn = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnContinue = new System.Windows.Forms.Button();
            this.labelSourceCode = new System.Windows.Forms.Label();
            this.richTextSourceCode = new System.Windows.Forms.RichTextBox();
            this.labelVarName = new System.Windows.Forms.Label();
            this.comboVarName = new System.Windows.Forms.ComboBox();
            this.checkBreakByName = new System.Windows.Forms.CheckBox();
            this.checkBreakError = new System.Windows.Forms.CheckBox();
            this.dataGridVariables = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelVariables = new System.Windows.Forms.Label();
            this.groupConsole = new System.Windows.Forms.GroupBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.textConsoleOutput = new System.Windows.Forms.TextBox();
            this.splitContainerConsole.Panel1.SuspendLayout();
            this.splitContainerConsole.Panel2.SuspendLayout();
            this.splitContainerConsole.SuspendLayout();
            this.groupBreakPointSettings.SuspendLayout();
            this.splitContainerBreakPoint.Panel1.SuspendLayout();
            this.splitContainerBreakPoint.Panel2.SuspendLayout();
            this.splitContainerBreakPoint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridVariables)).BeginInit();
            this.groupConsole.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerConsole
            // 
            this.splitContainerConsole.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerConsole.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerConsole.IsSplitterFixed = true;
            this.splitContainerConsole.Location = new System.Drawing.Point(0, 0);
            this.splitContainerConsole.MinimumSize = new System.Drawing.Size(580, 350);
            this.splitContainerConsole.Name = "splitContainerConsole";
            this.splitContainerConsole.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerConsole.Panel1
            // 
            this.splitContainerConsole.Panel1.Controls.Add(this.groupBreakPointSettings);
            this.splitContainerConsole.Panel1MinSize = 210;
            // 
            // splitContainerConsole.Panel2
            // 
            this.splitContainerConsole.Panel2.Controls.Add(this.groupConsole);
            this.splitContainerConsole.Panel2MinSize = 130;
            this.splitContainerConsole.Size = new System.Drawing.Size(731, 495);
            this.splitContainerConsole.SplitterDistance = 344;
            this.splitContainerConsole.TabIndex = 0;
            // 
            // groupBreakPointSettings
            // 
            this.groupBreakPointSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBreakPointSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBreakPointSettings.Controls.Add(this.splitContainerBreakPoint);
            this.groupBreakPointSettings.Location = new System.Drawing.Point(7, 4);
            this.groupBreakPointSettings.Name = "groupBreakPointSettings";
            this.groupBreakPointSettings.Size = new System.Drawing.Size(716, 337);
            this.groupBreakPointSettings.TabIndex = 0;
            this.groupBreakPointSettings.TabStop = false;
            this.groupBreakPointSettings.Text = "Javascript Breakpoint Settings";
            // 
            // splitContainerBreakPoint
            // 
            this.splitContainerBreakPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerBreakPoint.Location = new System.Drawing.Point(6, 17);
            this.splitContainerBreakPoint.Name = "splitContainerBreakPoint";
            // 
            // splitContainerBreakPoint.Panel1
            // 
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.btnStepOut);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.btnStepIn);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.btnNext);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.btnContinue);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.labelSourceCode);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.richTextSourceCode);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.labelVarName);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.comboVarName);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.checkBreakByName);
            this.splitContainerBreakPoint.Panel1.Controls.Add(this.checkBreakError);
            this.splitContainerBreakPoint.Panel1MinSize = 350;
            // 
            // splitContainerBreakPoint.Panel2
            // 
            this.splitContainerBreakPoint.Panel2.Controls.Add(this.dataGridVariables);
            this.splitContainerBreakPoint.Panel2.Controls.Add(this.labelVariables);
            this.splitContainerBreakPoint.Panel2MinSize = 120;
            this.splitContainerBreakPoint.Size = new System.Drawing.Size(704, 314);
            this.splitContainerBreakPoint.SplitterDistance = 511;
            this.splitContainerBreakPoint.TabIndex = 0;
            // 
            // btnStepOut
            // 
            this.btnStepOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnStepOut.Location = new System.Drawing.Point(246, 291);
            this.btnStepOut.Name = "btnStepOut";
            this.btnStepOut.Size = new System.Drawing.Size(75, 23);
            this.btnStepOut.TabIndex = 9;
            this.btnStepOut.Text = UIStrings.JSD_STEPOUT;
            this.btnStepOut.UseVisualStyleBackColor = true;
            this.btnStepOut.Click += new System.EventHandler(this.btnStepOut_Click);
            // 
            // btnStepIn
            // 
            this.btnStepIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnStepIn.Location = new System.Drawing.Point(165, 291);
            this.btnStepIn.Name = "btnStepIn";
            this.btnStepIn.Size = new System.Drawing.Size(75, 23);
            this.btnStepIn.TabIndex = 8;
            this.btnStepIn.Text = UIStrings.JSD_STEPIN;
            this.btnStepIn.UseVisualStyleBackColor = true;
            this.btnStepIn.Click += new System.EventHandler(this.btnStepIn_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNext.Location = new System.Drawing.Point(84, 291);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 7;
            this.btnNext.Text = UIStrings.JSD_NEXT;
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnContinue.Location = new System.Drawing.Point(7, 291);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(75, 23);
            this.btnContinue.TabIndex = 6;
            this.btnContinue.Text = UIStrings.JSD_CONTINUE;
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // labelSourceCode
            // 
            this.labelSourceCode.AutoSize = true;
            this.labelSourceCode.Location = new System.Drawing.Point(3, 93);
            this.labelSourceCode.Name = "labelSourceCode";
            this.labelSourceCode.Size = new System.Drawing.Size(69, 13);
            this.labelSourceCode.TabIndex = 4;
            this.labelSourceCode.Text = "Source Co&de";
            // 
            // richTextSourceCode
            // 
            this.richTextSourceCode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextSourceCode.BackColor = System.Drawing.SystemColors.Window;
            this.richTextSourceCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.richTextSourceCode.Location = new System.Drawing.Point(6, 115);
            this.richTextSourceCode.Name = "richTextSourceCode";
            this.richTextSourceCode.ReadOnly = true;
            this.richTextSourceCode.Size = new System.Drawing.Size(502, 170);
            this.richTextSourceCode.TabIndex = 5;
            this.richTextSourceCode.Text = "";
            // 
            // labelVarName
            // 
            this.labelVarName.AutoSize = true;
            this.labelVarName.Location = new System.Drawing.Point(3, 47);
            this.labelVarName.Name = "labelVarName";
            this.labelVarName.Size = new System.Drawing.Size(122, 13);
            this.labelVarName.TabIndex = 2;
            this.labelVarName.Text = "&Function/Variable Name";
            // 
            // comboVarName
            // 
            this.comboVarName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboVarName.Enabled = false;
            this.comboVarName.FormattingEnabled = true;
            this.comboVarName.Location = new System.Drawing.Point(7, 67);
            this.comboVarName.Name = "comboVarName";
            this.comboVarName.Size = new System.Drawing.Size(501, 21);
            this.comboVarName.TabIndex = 3;
            this.comboVarName.TextChanged += new System.EventHandler(this.comboVarName_TextChanged);
            // 
            // checkBreakByName
            // 
            this.checkBreakByName.AutoSize = true;
            this.checkBreakByName.Location = new System.Drawing.Point(6, 27);
            this.checkBreakByName.Name = "checkBreakByName";
            this.checkBreakByName.Size = new System.Drawing.Size(100, 17);
            this.checkBreakByName.TabIndex = 1;
            this.checkBreakByName.Text = UIStrings.JSD_BREAK_BY_NAME;
            this.checkBreakByName.UseVisualStyleBackColor = true;
            this.checkBreakByName.CheckedChanged += new System.EventHandler(this.checkBreakByName_CheckedChanged);
            // 
            // checkBreakError
            // 
            this.checkBreakError.AutoSize = true;
            this.checkBreakError.Location = new System.Drawing.Point(7, 4);
            this.checkBreakError.Name = "checkBreakError";
            this.checkBreakError.Size = new System.Drawing.Size(94, 17);
            this.checkBreakError.TabIndex = 0;
            this.checkBreakError.Text = UIStrings.JSD_BREAK_BY_ERROR;
            this.checkBreakError.UseVisualStyleBackColor = true;
            this.checkBreakError.CheckedChanged += new System.EventHandler(this.checkBreakError_CheckedChanged);
            // 
            // dataGridVariables
            // 
            this.dataGridVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridVariables.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridVariables.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridVariables.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridVariables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridVariables.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridVariables.Location = new System.Drawing.Point(3, 21);
            this.dataGridVariables.Name = "dataGridVariables";
            this.dataGridVariables.ReadOnly = true;
            this.dataGridVariables.RowHeadersVisible = false;
            this.dataGridVariables.Size = new System.Drawing.Size(185, 290);
            this.dataGridVariables.TabIndex = 1;
            this.dataGridVariables.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridVariables_UserDeletingRow);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Name";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Value";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // labelVariables
            // 
            this.labelVariables.AutoSize = true;
            this.labelVariables.Location = new System.Drawing.Point(4, 4);
            this.labelVariables.Name = "labelVariables";
            this.labelVariables.Size = new System.Drawing.Size(50, 13);
            this.labelVariables.TabIndex = 0;
            this.labelVariables.Text = "&Variables";
            // 
            // groupConsole
            // 
            this.groupConsole.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupConsole.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupConsole.Controls.Add(this.btnSave);
            this.groupConsole.Controls.Add(this.btnClear);
            this.groupConsole.Controls.Add(this.textConsoleOutput);
            this.groupConsole.Location = new System.Drawing.Point(7, 0);
            this.groupConsole.MinimumSize = new System.Drawing.Size(0, 120);
            this.groupConsole.Name = "groupConsole";
            this.groupConsole.Size = new System.Drawing.Size(715, 137);
            this.groupConsole.TabIndex = 0;
            this.groupConsole.TabStop = false;
            this.groupConsole.Text = "Console Output";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.Location = new System.Drawing.Point(86, 105);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = UIStrings.JSD_SAVE;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClear.Location = new System.Drawing.Point(6, 105);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = UIStrings.JSD_CLEAR;
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // textConsoleOutput
            // 
            this.textConsoleOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textConsoleOutput.Location = new System.Drawing.Point(7, 19);
            this.textConsoleOutput.MinimumSize = new System.Drawing.Size(400, 40);
            this.textConsoleOutput.Multiline = true;
            this.textConsoleOutput.Name = "textConsoleOutput";
            this.textConsoleOutput.ReadOnly = true;
            this.textConsoleOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textConsoleOutput.Size = new System.Drawing.Size(699, 80);
            this.textConsoleOutput.TabIndex = 0;
            // 
            // JavascriptDebugger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(731, 495);
            this.Controls.Add(this.splitContainerConsole);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "JavascriptDebugger";
            this.ShowInTaskbar = false;
            this.Text = "Debug Window";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.JavascriptDebugger_FormClosing);
            this.splitContainerConsole.Panel1.ResumeLayout(false);
            this.splitContainerConsole.Panel2.ResumeLayout(false);
            this.splitContainerConsole.ResumeLayout(false);
            this.groupBreakPointSettings.ResumeLayout(false);
            this.splitContainerBreakPoint.Panel1.ResumeLayout(false);
            this.splitContainerBreakPoint.Panel1.PerformLayout();
            this.splitContainerBreakPoint.Panel2.ResumeLayout(false);
            this.splitContainerBreakPoint.Panel2.PerformLayout();
            this.splitContainerBreakPoint.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridVariables)).EndInit();
            this.groupConsole.ResumeLayout(false);
            this.groupConsole.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerConsole;
        private System.Windows.Forms.GroupBox groupConsole;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TextBox textConsoleOutput;
        private System.Windows.Forms.GroupBox groupBreakPointSettings;
        private System.Windows.Forms.SplitContainer splitContainerBreakPoint;
        private System.Windows.Forms.Label labelVarName;
        private System.Windows.Forms.ComboBox comboVarName;
        private System.Windows.Forms.CheckBox checkBreakByName;
        private System.Windows.Forms.CheckBox checkBreakError;
        /// <summary>
        /// Read-only; its whole text is replaced on each source event, and its colours are reset on
        /// clear-highlight.
        /// </summary>
        private System.Windows.Forms.RichTextBox richTextSourceCode;
        private System.Windows.Forms.Label labelSourceCode;
        private System.Windows.Forms.Button btnStepOut;
        private System.Windows.Forms.Button btnStepIn;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnContinue;
        private System.Windows.Forms.Label labelVariables;
        /// <summary>
        /// Two read-only columns, name and value; rows come only from UpdateVars, and the user
        /// cannot delete them.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridVariables;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
    }
}
