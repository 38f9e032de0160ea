using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>A licence check handed to code that must not call the licensing bridge itself.</summary>
    public interface ILicenseProvider
    {
        bool ValidateLicensing(IWin32Window parentWindow, string agentInactiveHeading, List<PowerControlsAgent> additionalAgentsToCheck, bool warningAllowed);
    }
}
