using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.General;


namespace Valnenix.OEM.CLM.Core
{
    /// <summary>
    /// An interface that combines the IOemValidAgentChecker
    /// interface with the use of the path to determine
    /// if the OEM check should fail, or just whether the OEM path is valid.
    /// </summary>
    public interface IOEMLicenseChecker : IOemValidAgentChecker
    {
        /// <summary>
        /// Determines if the OEM Licensee is valid for the OEM path,
        /// but does not perform any validation of the status of the
        /// licence.
        /// </summary>
        /// <param name="oemInformation">The check information being used in the check.</param>
        /// <param name="sourceId">The SourceId asssociated with the path.</param>
        /// <param name="errorMessage">Any error message associated with the result of the check.</param>
        /// <returns>true if the path is valid; otherwise - false.</returns>
        bool IsAValidOEMPath(IOEMCheckInformation oemInformation, string sourceId, out string errorMessage);

        /// <summary>
        /// Determines if the OEM Licensee allows the check to continue.
        /// </summary>
        /// <param name="oemInformation">The check information being used in the check.</param>
        /// <param name="errorMessage">Any error message associated with the result of the check.</param>
        /// <returns>true if the check should continue; otherwise - false.</returns>
        /// <remarks>
        /// If the Licensee should always allow the check to continue regardless of whether it
        /// was successful or not (e.g. for logging purposes), then IsAValidOEMPath()
        /// must return true; only if IsAValidOEMPath() is false will the base use the
        /// return value from this method.
        /// </remarks>
        bool IsOkayToRun(IOEMCheckInformation oemInformation, out string errorMessage);

        /// <summary>
        /// Gets the UI that will be used in the standard check dialog.
        /// </summary>
        /// <param name="oemInformation">The check information being used in the check.</param>
        /// <returns> An object that implements IOEMLicesingUI.</returns>
        IOEMLicensingUI GetUserInterface(IOEMCheckInformation oemInformation);

        /// <summary>
        /// Exposed as it stands; its meaning is set by implementers.
        /// </summary>
        string CompatV { get; }
    }
}
