/*
 * Severity levels whose numeric values LogMessage sends as the log-level field.
 */
namespace Valnenix.NaWrapper.Asup
{
    public enum LogLevel
    {
        Emergency = 0,
        Alert = 1,
        Critical = 2,
        Error = 3,
        Warning = 4,
        Notice = 5,
        Info = 6,
        Debug = 7
    }
}
