/*
 * Satisfies ILicenseProvider by forwarding each licensing check unchanged to
 * SharePointClmSecurity.ValidateLicensing, adding a fixed false as its last argument and returning
 * that call's result.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.PowerControls.SharePoint
{
    public class LicenseProvider: ILicenseProvider
    {
        bool ILicenseProvider.ValidateLicensing(IWin32Window parentWindow, string agentInactiveHeading, List<PowerControlsAgent> additionalAgentsToCheck, bool warningAllowed)
        {
            return SharePointClmSecurity.ValidateLicensing(parentWindow, agentInactiveHeading, additionalAgentsToCheck, warningAllowed, false);
        }
    }
}
