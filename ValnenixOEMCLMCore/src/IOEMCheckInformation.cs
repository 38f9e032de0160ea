using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Interfaces;
using System.Windows.Forms;


namespace Valnenix.OEM.CLM.Core
{
    /// <summary>
    /// An interface that provides information about the Check routine.
    /// </summary>
    public interface IOEMCheckInformation
    {
        string ExecutableDirectory { get; }
        /// <summary>
        /// Takes the encryption dictionary the check uses and returns the partner checker built
        /// with it.
        /// </summary>
        IOEMLicenseChecker GetOEMLicensee(EncryptionDictionary encryption);
        /// <summary>
        /// Owner for any dialogs the check shows.
        /// </summary>
        IWin32Window ParentWindow { get; }
        ILicenseDataProvider LicenseDataProvider { get; }
    }
}
