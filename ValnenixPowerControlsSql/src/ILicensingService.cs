/*
 * Declares a licensing service with a boolean full check, a dialog that reports license-file
 * changes, and read-only Message and Caption strings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Diagnostics.AOP.Aspects;

namespace Valnenix.PowerControls.Sql
{
    [HandleException]
    public interface ILicensingService
    {
        /// <summary>
        /// Only the first two arguments are required; omitted ones mean no extra agents, warnings
        /// allowed, and not a startup check.
        /// </summary>
        bool FullLicenseCheck(IWin32Window parentWindow, string agentInactiveHeading, List<PowerControlsAgent> additionalAgentsToCheck = null, bool warningAllowed = true, bool isStartupCheck = false);

        DialogResult ShowLicenseInfoDialog(IWin32Window parentWindow, out bool licenseFileHasChanged);

        string Message { get ; }

        string Caption { get; }
    }
}
