using System;
using System.Collections;
using System.Threading;
using log4net;

namespace OsaSimulator.Core
{
    /// <summary>
    /// Keeps the jobs and UI sessions of the device and times out those that stay idle too long:
    /// a background timer takes every expired item out of the list and then calls its Timeout().
    /// </summary>
    public class TimeoutManager : IDisposable
    {
        /// <summary>
        /// This is our instance of the log4net logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// How often the timer looks for expired items, in milliseconds.
        /// </summary>
        private const int CHECK_INTERVAL = 1000;

        /// <summary>
        /// The watched items; guarded by locking the list itself.
        /// </summary>
        private ArrayList _items = new ArrayList();

        private Timer _timer;

        /// <summary>
        /// Creates the manager and starts its timer.
        /// </summary>
        public TimeoutManager()
        {
            _timer = new Timer(new TimerCallback(_checkTimeouts), null, CHECK_INTERVAL, CHECK_INTERVAL);
        }

        /// <summary>
        /// Starts watching an item; an item already watched is not added twice.
        /// </summary>
        public void Add(ITimeout item)
        {
            lock (_items)
            {
                if (!_items.Contains(item))
                {
                    _items.Add(item);
                }
            }
        }

        /// <summary>
        /// Stops watching an item; an item that is not watched is ignored.
        /// </summary>
        public void Remove(ITimeout item)
        {
            lock (_items)
            {
                _items.Remove(item);
            }
        }

        /// <summary>
        /// Timer callback. Only LastActive and TimeoutLimit are read, since other getters of the
        /// items count as activity. Timeout() runs outside the lock, because a job's Timeout()
        /// goes back to the job manager, which may call Add or Remove.
        /// </summary>
        private void _checkTimeouts(object state)
        {
            ArrayList expired = new ArrayList();
            DateTime now = DateTime.Now;
            lock (_items)
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    ITimeout item = (ITimeout)_items[i];
                    if (now - item.LastActive > item.TimeoutLimit)
                    {
                        _items.RemoveAt(i);
                        expired.Add(item);
                    }
                }
            }

            foreach (ITimeout item in expired)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("TimeoutManager::_checkTimeouts() timing out " + item.GetType().Name);
                }
                try
                {
                    item.Timeout();
                }
                catch (Exception e)
                {
                    // An exception on the timer thread would end the process.
                    if (log.IsErrorEnabled)
                    {
                        log.Error(e.Message, e);
                    }
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Stops the timer.
        /// </summary>
        public void Dispose()
        {
            _timer.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
