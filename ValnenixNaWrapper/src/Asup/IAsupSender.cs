namespace Valnenix.NaWrapper.Asup
{
    /// <summary>
    /// Sends one event message to the appliance.
    /// </summary>
    public interface IAsupSender
    {
        /// <summary>
        /// Logs into Ontap using ONTAP Custom Logging API. The result of the response must match "passed", else error is output and false is returned.
        /// </summary>
        /// <param name="asupLogParams">The ASUP log parameters.</param>
        /// <returns>True if successful</returns>
        bool LogMessage(AsupLogParams asupLogParams);
    }
}
