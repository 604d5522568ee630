/*
 * The message trace window: while it is open, every traced request and response between the
 * applications (App), the external authority (EA) and the device (MFP) is drawn as an arrow between
 * their columns, newest last; a response is drawn dotted, panel traffic (UI) in blue and web service
 * traffic (WS) in green. Double-clicking an arrow's caption shows the message. While the window is
 * closed nothing is recorded. Writers may be on any thread; the arrows are added on the window's.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using log4net;

namespace OsaSimulator.Debug
{
    public class TraceView : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int ColumnWidth = 200;
        private const int RowHeight = 28;

        /// <summary>
        /// The open trace window, or null.
        /// </summary>
        private static TraceView activeView;

        private Panel pnlHeader;
        private Panel pnlMessages;
        private int nextTop;

        public TraceView()
        {
            InitializeComponent();
            foreach (MessageEndpoint endpoint in Enum.GetValues(typeof(MessageEndpoint)))
            {
                Label column = new Label();
                column.Text = endpoint.ToString();
                column.TextAlign = ContentAlignment.MiddleCenter;
                column.Location = new Point((int)endpoint * ColumnWidth, 4);
                column.Size = new Size(ColumnWidth, 20);
                pnlHeader.Controls.Add(column);
            }
        }

        /// <summary>
        /// Opens the trace window, or brings the open one to the front.
        /// </summary>
        public static void Open(IWin32Window owner)
        {
            if (activeView == null || activeView.IsDisposed)
            {
                activeView = new TraceView();
                activeView.Show(owner);
            }
            else
            {
                activeView.Activate();
            }
        }

        public static void WriteMessageRequest(string name, MessageEndpoint src, MessageEndpoint dest,
            MessageType type, params object[] args)
        {
            Write(name, src, dest, type, args, false);
        }

        public static void WriteMessageResponse(string name, MessageEndpoint src, MessageEndpoint dest,
            MessageType type, object result)
        {
            Write(name, src, dest, type, new object[] { result }, true);
        }

        private static void Write(string name, MessageEndpoint src, MessageEndpoint dest, MessageType type,
            object[] args, bool response)
        {
            TraceView view = activeView;
            if (view == null || view.IsDisposed)
            {
                return;
            }

            Message message;
            try
            {
                message = new Message(name, src, dest, type, args == null ? new object[0] : args, response);
            }
            catch (InvalidOperationException ex)
            {
                // A value the XmlSerializer cannot write is left out of the trace.
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message, ex);
                }
                return;
            }
            view.BeginInvoke(new MethodInvoker(delegate { view.AddArrow(message); }));
        }

        private void AddArrow(Message message)
        {
            int from = Math.Min((int)message._Src, (int)message._Dest);
            int to = Math.Max((int)message._Src, (int)message._Dest);
            Color color = (message._Type == MessageType.UI) ? Color.Blue : Color.Green;
            Arrow arrow = new Arrow(color, message._Src < message._Dest, message._Return, message);
            arrow.Location = new Point(from * ColumnWidth + ColumnWidth / 2, nextTop + pnlMessages.AutoScrollPosition.Y);
            arrow.Width = Math.Max(to - from, 1) * ColumnWidth;
            pnlMessages.Controls.Add(arrow);
            nextTop += RowHeight;
            pnlMessages.ScrollControlIntoView(arrow);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (activeView == this)
            {
                activeView = null;
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.pnlHeader = new Panel();
            this.pnlMessages = new Panel();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Height = 28;
            this.pnlHeader.Name = "pnlHeader";
            // 
            // pnlMessages
            // 
            this.pnlMessages.AutoScroll = true;
            this.pnlMessages.BackColor = Color.White;
            this.pnlMessages.Dock = DockStyle.Fill;
            this.pnlMessages.Name = "pnlMessages";
            // 
            // TraceView
            // 
            this.ClientSize = new Size(3 * ColumnWidth + 20, 500);
            this.Controls.Add(this.pnlMessages);
            this.Controls.Add(this.pnlHeader);
            this.Name = "TraceView";
            this.Text = "Trace View";
            this.ResumeLayout(false);
        }
    }
}
