/*
 * Two job outcomes with fixed numeric values: FINISHED is 0, CANCELED is 1.
 */
namespace OsaSimulator.Core
{
    public enum OSAJobResult
    {
        FINISHED = 0,
        CANCELED = 1
    };
}
