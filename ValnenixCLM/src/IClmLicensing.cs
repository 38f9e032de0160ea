/*
 * Defines the client-facing licensing contract, covering license and request dialogs, UI feature
 * switches, limit and expiry queries, grace period queries, SharePoint database capacity checks
 * and activation. Every method that returns a ClientErrorCode takes the parent window as its first
 * argument and passes its results through out parameters. The plain bool and string members take
 * no window. Many members share names and out parameters with ISecurity, which takes no window
 * arguments. Implementations are IDisposable, so callers should dispose them when done.
 */
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;

namespace Valnenix.CLM
{
    public interface IClmLicensing : System.IDisposable
    {
        /// <summary>
        /// Besides the dialog result, this overload also returns a ClientErrorCode for the agent
        /// state on exit; the other overload returns only whether the license changed.
        /// </summary>
        DialogResult ShowLicenseDialog(
            IWin32Window parentWindow,
            out ClientErrorCode oasAgentStateOnExit,
            out bool licenseHasChanged);

        DialogResult ShowLicenseDialog(
            IWin32Window parentWindow,
            out bool licenseHasChanged);

        DialogResult ShowRequestLicenseDialog(
            IWin32Window parentWindow);

        ClientErrorCode IsAValidOEMPath(IWin32Window parentWindow, string sourcePath, out string errorMessage);
        /// <summary>
        /// These four match IConfigFeaturesReader member for member and return plain bools with no
        /// window or error code.
        /// </summary>
        bool ShouldBuyNowButtonBeVisible();
        bool ShouldRequestLicenseButtonBeVisible();
        bool UseLicenseKeyCode();
        bool ShouldLocationDropDownBeVisible();
        string GetPrivacyDisclosureText();
        ClientErrorCode FreeTrialModeCheck(IWin32Window parentWindow, out bool isFreeTrial);
        ClientErrorCode GeneralLicenseCheck(IWin32Window parentWindow);

        ClientErrorCode GetAgentNameByKey(IWin32Window parentWindow,
            SharedTypes.PowerControlsAgents.PowerControlsAgent agentKey, out string agentName);

        ClientErrorCode CheckAgentKey(IWin32Window parentWindow, SharedTypes.PowerControlsAgents.PowerControlsAgent agent);
        ClientErrorCode GetProductEdition(IWin32Window parentWindow, out string edition);
        ClientErrorCode GetMailboxLimit(IWin32Window parentWindow, out int mailboxLimit, out bool enforced);
        ClientErrorCode GetTerabyteLimit(IWin32Window parentWindow, out decimal terabyteLimit, out bool enforced);
        /// <summary>
        /// The expiration date comes back as a long here, while ISecurity.GetExpirationDate yields
        /// a DateTime; noExpiration is reported separately from the date.
        /// </summary>
        ClientErrorCode GetExpirationDate(IWin32Window parentWindow, out long expirationDate, out bool noExpiration);

        /// <summary>
        /// The day count is a double, so fractional days are possible, and it is reported alongside
        /// separate unlimited and default-license flags.
        /// </summary>
        ClientErrorCode GetDaysRemaining(
            IWin32Window parentWindow,
            out double daysRemaining,
            out bool unlimited,
            out bool defaultLicense);

        ClientErrorCode CheckExchangeServerName(IWin32Window parentWindow, string serverName);
        ClientErrorCode CheckSharePointDatabase(IWin32Window parentWindow, string databaseName, System.Guid identifier);
        bool GetHaspKeyId(bool readFromHasp, out string id);
        bool IsExchangeQuotaLicensingEnabled { get; }
        bool IsConnectedToServer { get; }
        bool GetLicenseStringFromRegistry(out string licenseString);
        bool TestLicenseFile(string filePath);
        bool IsSharePointQuotaLicensingEnabled { get; }
        ClientErrorCode CheckOnlineActivation(IWin32Window parentWindow);
        ClientErrorCode ActivateLicense(IWin32Window parentWindow, bool displayConfirmationDialog);

        /// <summary>
        /// Compared with ISecurity.CheckOnlineMailboxLimit, this adds numberOfUnlicensedMailboxes
        /// alongside the list of unlicensed mailbox IDs.
        /// </summary>
        ClientErrorCode CheckOnlineMailboxLimit(
            IWin32Window parentWindow,
            System.Collections.Generic.List<System.Guid> mailboxIds,
            out bool isEnforcementActivated,
            out int maxMailboxesForLicense,
            out int currentUsedLicenses,
            out int numberOfUnlicensedMailboxes,
            out System.Collections.Generic.List<System.Guid> unlicensedMailboxIds);

        /// <summary>
        /// The input has the same List&lt;Guid&gt; type as the unlicensedMailboxIds output of
        /// CheckOnlineMailboxLimit, and the call reports the license maximum and current usage.
        /// </summary>
        ClientErrorCode RegisterOnlineMailboxes(
            IWin32Window parentWindow,
            System.Collections.Generic.List<System.Guid> unlicensedMailboxIds,
            out int maxMailboxesForLicense,
            out int currentUsedLicenses);

        ClientErrorCode GetGracePeriodStartDateAsString(IWin32Window parentWindow, out string startDateString);
        ClientErrorCode GetGracePeriodTotalLength(IWin32Window parentWindow, out int gracePeriodTotalLength);
        ClientErrorCode GetGracePeriodRemainingDaysCount(IWin32Window parentWindow, out double gracePeriodRemainingDaysCount);
        ClientErrorCode GetGracePeriodStatus(IWin32Window parentWindow);

        ClientErrorCode GetGracePeriodFullInformation(
            IWin32Window parentWindow,
            out int gracePeriodLength,
            out double remainingGracePeriod,
            out string startDateString);

        ClientErrorCode CheckIfLicenseIsOnline(IWin32Window parentWindow, out bool enforced);

        /// <summary>
        /// Returns total, used and additional needed capacity as SizeFormat values;
        /// ProcessSPDatabase takes the same ID and size but returns only a ClientErrorCode.
        /// </summary>
        ClientErrorCode CheckSPDatabase(
            IWin32Window parentWindow,
            System.Guid databaseId,
            ulong databaseSize,
            out SizeFormat totalCapacity,
            out SizeFormat currentlyUsedCapacity,
            out SizeFormat additionalNeededCapacity);

        ClientErrorCode ProcessSPDatabase(
            IWin32Window parentWindow,
            System.Guid databaseId,
            ulong databaseSize);

        ClientErrorCode CheckTerabyteLimit(
            IWin32Window parentWindow,
           System.Guid databaseGuid,
           ulong databaseSize);

        ClientErrorCode ToggleHeartBeat(IWin32Window parentWindow, bool isEnabled);
    }

    /// <summary>
    /// Units run in ascending order from Bytes (0) to Terabytes (4), and each Description attribute
    /// holds the abbreviation used for display.
    /// </summary>
    public enum SizeUnit
    {
        [System.ComponentModel.Description("bytes")]
        Bytes,
        [System.ComponentModel.Description("KB")]
        Kilobytes,
        [System.ComponentModel.Description("MB")]
        Megabytes,
        [System.ComponentModel.Description("GB")]
        Gigabytes,
        [System.ComponentModel.Description("TB")]
        Terabytes
    };
}
