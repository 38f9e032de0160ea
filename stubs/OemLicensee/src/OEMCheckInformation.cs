// Stand-in for the OEM licensee plug-in that the brand configuration chooses (partner code that
// is not available here). The licensee handed out is never valid: no source path is an OEM path,
// the product is not okay to run under the OEM, and there is no free trial. Its licensing page is
// the empty OEMDummyUI.
using System.Windows.Forms;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.OEM.CLM.Core;

namespace Valnenix.OEM.CLM.OEM
{
    public class OEMCheckInformation : IOEMCheckInformation
    {
        public OEMCheckInformation(IWin32Window parentWindow, string executableDirectory, ILicenseDataProvider licenseDataProvider)
        {
            ParentWindow = parentWindow;
            ExecutableDirectory = executableDirectory;
            LicenseDataProvider = licenseDataProvider;
        }

        public string ExecutableDirectory { get; private set; }

        public IWin32Window ParentWindow { get; private set; }

        public ILicenseDataProvider LicenseDataProvider { get; private set; }

        public IOEMLicenseChecker GetOEMLicensee(EncryptionDictionary encryption)
        {
            return new UnlicensedOemLicensee();
        }

        /// <summary>
        /// The licensee here restricts no agent family, so every family's section is shown (each
        /// listing what the license holds, which is nothing).
        /// </summary>
        public static bool OEMIncludesPCSQLAgents(IOemValidAgentChecker oemValidAgentChecker)
        {
            return true;
        }

        public static bool OEMIncludesPCEXAgents(IOemValidAgentChecker oemValidAgentChecker)
        {
            return true;
        }

        public static bool OEMIncludesPCSPAgents(IOemValidAgentChecker oemValidAgentChecker)
        {
            return true;
        }

        public static bool OEMIncludesPCEWAgents(IOemValidAgentChecker oemValidAgentChecker)
        {
            return true;
        }
    }

    internal sealed class UnlicensedOemLicensee : IOEMLicenseChecker
    {
        private const string NotLicensedMessage = "No OEM license is present on this computer.";

        public bool HasFreeTrialMode
        {
            get { return false; }
        }

        public string CompatV
        {
            get { return string.Empty; }
        }

        public bool IsAValidOEMPath(IOEMCheckInformation oemInformation, string sourceId, out string errorMessage)
        {
            errorMessage = NotLicensedMessage;
            return false;
        }

        public bool IsOkayToRun(IOEMCheckInformation oemInformation, out string errorMessage)
        {
            errorMessage = NotLicensedMessage;
            return false;
        }

        public IOEMLicensingUI GetUserInterface(IOEMCheckInformation oemInformation)
        {
            return new OEMDummyUI();
        }
    }
}
