using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Tests.NFWrapper
{
    /// <summary>
    /// One long-lived UI thread for the browser tests, as the program has: NFBrowser's static timer
    /// ticks on the thread that first started it.
    /// </summary>
    internal static class UiThread
    {
        private static readonly Control invoker = Start();
        private static readonly object gate = new object();

        private static Control Start()
        {
            Control control = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return control;
        }

        public static void Run(Action action)
        {
            Exception error = null;
            // One test at a time: the message loop a test pumps must not start another's body.
            lock (gate)
            {
                invoker.Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }));
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }
}
