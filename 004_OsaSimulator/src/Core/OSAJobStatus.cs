/*
 * Four job states; NORMAL is 0, and SUSPENDED, ERROR and QUEUED follow as 1, 2 and 3.
 */
namespace OsaSimulator.Core
{
    public enum OSAJobStatus
    {
        NORMAL = 0,
        SUSPENDED,
        ERROR,
        QUEUED
    };
}
