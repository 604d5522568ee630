using System;

namespace OsaSimulator.Core
{
    /// <summary>
    /// An object that the <see cref="TimeoutManager"/> times out once it has stayed idle longer
    /// than its limit (jobs and UI sessions).
    /// </summary>
    public interface ITimeout
    {
        /// <summary>
        /// When the object was last used.
        /// </summary>
        DateTime LastActive { get; }

        /// <summary>
        /// How long the object may stay idle after LastActive.
        /// </summary>
        TimeSpan TimeoutLimit { get; }

        /// <summary>
        /// Called once on the timeout manager's timer thread, after the expired object has been
        /// taken out of the manager.
        /// </summary>
        void Timeout();
    }
}
