/*
 * Adapts the SQL agent's licensing to the ILicensingService interface by forwarding each call
 * unchanged to static SqlClmSecurity methods, so the class holds no licensing state of its own.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.PowerControls.Sql
{
    public class SqlLicensingService : ILicensingService
    {
        public string Caption { get; private set; }
        public string Message { get; private set; }

        public DialogResult ShowLicenseInfoDialog(IWin32Window parentWindow, out bool licenseFileHasChanged)
        {
            // The out flag is filled directly by SqlClmSecurity.ShowLicenseDialog and passed back
            // to the caller.
            return SqlClmSecurity.ShowLicenseDialog(parentWindow, out licenseFileHasChanged);
        }

        public bool FullLicenseCheck(IWin32Window parentWindow, string agentInactiveHeading, List<PowerControlsAgent> additionalAgentsToCheck, bool warningAllowed, bool isStartupCheck)
        {
            // All five arguments pass through unchanged; the returned bool is ValidateLicensing's
            // result.
            return SqlClmSecurity.ValidateLicensing(parentWindow, agentInactiveHeading, additionalAgentsToCheck, warningAllowed, isStartupCheck);
        }
    }
}
