/*
 * Plain data holder for one event; AsupSender.LogMessage reads its fields and writes each into a
 * child of an ems-autosupport-log request.
 */
namespace Valnenix.NaWrapper.Asup
{
    public class AsupLogParams
    {
        public string ComputerName { get; set; }
        public uint EventId { get; set; }
        public string EventSource { get; set; }
        public string AppVersion { get; set; }
        public string Category { get; set; }
        public string EventDescription { get; set; }
        public LogLevel LogLevel { get; set; }
        public bool AutoSupport { get; set; }
        public string EdbName { get; set; }
    }
}
