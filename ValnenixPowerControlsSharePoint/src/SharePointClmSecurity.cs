/*
 * Connects the SharePoint program to the licensing core and turns its result codes into yes/no
 * answers, warnings and licence messages. The core object lives in one static field that
 * Initialise fills and Close disposes. The other methods copy that field to a local and treat null
 * as a refusal or as "not enforced". CommandLineArgumentPreScan is meant to run before Initialise,
 * because Initialise passes the stored server location to the core. Refusals go through
 * ShowRefusal, MessageForCode and ShowMessage, which pick the text and report whether the user
 * imported another licence.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Windows.Forms;
using Valnenix.CLM;
using Valnenix.CLM.CLS;
using Valnenix.CLM.SharedTypes.ApplicationIds;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.SharePoint;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.SharePoint.Properties;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// The program's bridge to the licensing core (Valnenix.CLM): every licence, agent, database
    /// quota, OEM and capacity check of the SharePoint program goes through here, and a refusal is
    /// shown with the product's licence message box. Before <see cref="Initialise"/> has run, or
    /// after <see cref="Close"/>, every check refuses.
    /// </summary>
    public static class SharePointClmSecurity
    {
        /// <summary>
        /// Only Initialise and Close take this lock. The checks read the field without it and keep
        /// a local copy, so the null test and the later calls use the same reference.
        /// </summary>
        private static readonly object syncLock = new object();
        /// <summary>
        /// Null until Initialise succeeds, after Initialise fails, and after Close.
        /// </summary>
        private static IClmLicensing licensing;
        /// <summary>
        /// When null, ShowMessage falls back to a plain MessageBox, which can't import a licence.
        /// </summary>
        private static IMessageBoxProvider messageBoxProvider;
        /// <summary>
        /// Filled by the pre-scan and possibly replaced by Initialise. It is passed to the core
        /// inside OasConnectInfo.
        /// </summary>
        private static string serverLocation = string.Empty;

        /// <summary>
        /// Takes the licence-server switches ("-SERVER" to choose a server, "-SERVER=name" to name
        /// one) out of the arguments and returns the others in their order.
        /// </summary>
        public static List<string> CommandLineArgumentPreScan(List<string> args)
        {
            // Example: for [a, <server switch>X, b] this returns [a, b] and stores X as the
            // location.
            List<string> remaining = new List<string>();
            foreach (string arg in args)
            {
                // The prefix test comes first, so an argument that starts with the server switch
                // never reaches the equality test. When several switches are given, the last one
                // decides the location.
                if (arg.StartsWith(Definitions.SpecifyServerSwitch, StringComparison.OrdinalIgnoreCase))
                {
                    serverLocation = arg.Substring(Definitions.SpecifyServerSwitch.Length);
                }
                else if (string.Equals(arg, Definitions.ManageConnectionSwitch, StringComparison.OrdinalIgnoreCase))
                {
                    // Clears any location named earlier. An empty location given to Initialise
                    // leaves it empty.
                    serverLocation = string.Empty;
                }
                else
                {
                    remaining.Add(arg);
                }
            }
            return remaining;
        }

        /// <summary>
        /// Connects the program to the licensing core. The server location, when not empty,
        /// replaces one given on the command line.
        /// </summary>
        public static void Initialise(IWin32Window parentWindow, IMessageBoxProvider messageBox, string location)
        {
            const string M = "SharePointClmSecurity::Initialise";
            Logger.MethodStart(M);
            lock (syncLock)
            {
                messageBoxProvider = messageBox;
                // A null or empty location keeps the value taken from the command line.
                if (!string.IsNullOrEmpty(location))
                {
                    serverLocation = location;
                }
                try
                {
                    // The folder gets a trailing backslash before it is handed to the core.
                    string exeDir = Path.GetDirectoryName(Application.ExecutablePath) + "\\";
                    ClientIdentifier clientIdentifier = new ClientIdentifier
                    {
                        ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId.Pcsp,
                        UndecoratedApplicationNameAndVersion = StringExpander.ExpandTokenisedString(Resources.STR_PRODUCT_NAME_LONG)
                    };
                    licensing = Definitions.GetClmLicensing(clientIdentifier,
                                                            new OasConnectInfo(parentWindow, serverLocation),
                                                            parentWindow,
                                                            exeDir,
                                                            new EncryptionDictionary(),
                                                            new EnforcementDictionary());
                }
                catch (Exception ex)
                {
                    // Without the licensing core every later check refuses.
                    Logger.Fail(M + " " + ex.Message, true);
                    // Set to null explicitly so a failed re-initialisation doesn't leave a
                    // half-built core in use.
                    licensing = null;
                }
            }
            Logger.MethodEnd(M);
        }

        /// <summary>
        /// Disposes the core once. A second call does nothing, and the checks refuse until
        /// Initialise runs again.
        /// </summary>
        public static void Close()
        {
            lock (syncLock)
            {
                if (licensing != null)
                {
                    licensing.Dispose();
                    licensing = null;
                }
            }
        }

        /// <summary>
        /// The general licence check, then the given agents. A refusal is shown with the licence
        /// message box (with the licence-information button when <paramref name="showLicenseInfo"/>
        /// is set, in which case a newly imported licence is checked again).
        /// </summary>
        public static bool ValidateLicensing(IWin32Window parentWindow, string agentInactiveHeading,
                                             List<PowerControlsAgent> additionalAgentsToCheck = null,
                                             bool warningAllowed = true, bool showLicenseInfo = false)
        {
            // The loop repeats only when the refusal box reports an imported licence. The general
            // check then runs again against that licence.
            while (true)
            {
                ClientErrorCode code = GeneralCheck(parentWindow);
                if (IsPass(code, warningAllowed))
                {
                    // Only GracePeriodActive or StaticLicenseInEffect can get here besides Pass.
                    // They are shown as a warning before the agents are checked.
                    if (code != ClientErrorCode.Pass && code != ClientErrorCode.None)
                    {
                        ShowWarning(parentWindow, code);
                    }
                    // With no agents given, the result only reflects whether the core exists.
                    return ValidateLicensingAgentsOnly(parentWindow, agentInactiveHeading, additionalAgentsToCheck);
                }

                // This is true only when the message box reports a changed licence file and the
                // core is still present (see ShowMessage).
                bool licenseFileHasChanged = ShowRefusal(parentWindow, agentInactiveHeading, code, showLicenseInfo);
                if (!licenseFileHasChanged)
                {
                    return false;
                }
            }
        }

        public static bool ValidateLicensingAgentOnly(IWin32Window parentWindow, string agentInactiveHeading, PowerControlsAgent agent)
        {
            return ValidateLicensingAgentsOnly(parentWindow, agentInactiveHeading, new List<PowerControlsAgent> { agent });
        }

        public static bool ValidateLicensingAgentsOnly(IWin32Window parentWindow, string agentInactiveHeading, List<PowerControlsAgent> agents)
        {
            // No agent check is made. For example, with an empty list and an initialised core the
            // result is true without any message.
            if (agents == null || agents.Count == 0)
            {
                return licensing != null;
            }
            // Stops at the first agent that isn't Pass, so at most one message is shown.
            foreach (PowerControlsAgent agent in agents)
            {
                ClientErrorCode code = AgentCheck(parentWindow, agent);
                if (code != ClientErrorCode.Pass)
                {
                    // A generic Fail from the agent check is reported as AgentNotAvailable. Other
                    // codes keep their own text. An imported licence is not re-checked here.
                    ShowRefusal(parentWindow, agentInactiveHeading, code == ClientErrorCode.Fail ? ClientErrorCode.AgentNotAvailable : code, false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>Whether an agent is licensed, without any message.</summary>
        public static bool CheckAgentStatus(IWin32Window parentWindow, PowerControlsAgent agent)
        {
            // Any code other than Pass counts as unlicensed, including the grace states that
            // ValidateLicensing accepts.
            return AgentCheck(parentWindow, agent) == ClientErrorCode.Pass;
        }

        public static DialogResult ShowLicenseDialog(IWin32Window parentWindow, out bool licenseHasChanged)
        {
            licenseHasChanged = false;
            IClmLicensing current = licensing;
            if (current == null)
            {
                // With no core, the MissingLicenseFile code falls to the generic not-licensed
                // text. The caller gets Cancel with licenseHasChanged false.
                ShowRefusal(parentWindow, null, ClientErrorCode.MissingLicenseFile, false);
                return DialogResult.Cancel;
            }
            return current.ShowLicenseDialog(parentWindow, out licenseHasChanged);
        }

        public static bool GetHaspKeyId(bool readFromHasp, out string keyId)
        {
            keyId = null;
            IClmLicensing current = licensing;
            // With no core, the result is false and keyId stays null.
            return current != null && current.GetHaspKeyId(readFromHasp, out keyId);
        }

        public static bool CheckIfShowBuyNowButton()
        {
            IClmLicensing current = licensing;
            // With no core, the buy-now button is shown.
            return current == null || current.ShouldBuyNowButtonBeVisible();
        }

        /// <summary>
        /// The general licence check (a refusal is shown and gives false), then the per-database
        /// quota check: when the licence limits the databases that may be opened, the database's
        /// name and GUID must be licensed, else UnlicensedSharePointDatabaseException.
        /// </summary>
        public static bool DatabaseLicensingChecksAreGood(IWin32Window parentWindow, DbConnectionStringBuilder connectionString)
        {
            // Uses ValidateLicensing's defaults: warnings are allowed, no agents are checked, and
            // there is no licence-information button.
            if (!ValidateLicensing(parentWindow, StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_OPEN_STORE)))
            {
                return false;
            }
            IClmLicensing current = licensing;
            // The field is read again after the general check. Here a missing core throws instead
            // of returning false.
            if (current == null)
            {
                throw new UnlicensedSharePointDatabaseException(
                    StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SOFTWARE_NOT_LICENSED), connectionString, false, false);
            }
            // Without quota licensing, any database passes once the general check has passed.
            if (!current.IsSharePointQuotaLicensingEnabled)
            {
                return true;
            }

            // Only this builder type supplies a name and a GUID. Other builders are checked with
            // an empty name and Guid.Empty.
            SPSqlLibConnectionStringBuilder csb = connectionString as SPSqlLibConnectionStringBuilder;
            Guid databaseGuid = Guid.Empty;
            string databaseName = string.Empty;
            if (csb != null)
            {
                // An unparsable or missing GUID leaves Guid.Empty, because TryParse writes Empty
                // when it fails.
                Guid.TryParse(csb.DatabaseGuid, out databaseGuid);
                // Example: a primary file "C:\data\WSS_Content.mdf" gives the name "WSS_Content".
                databaseName = Path.GetFileNameWithoutExtension(csb.PrimaryFile);
            }
            ClientErrorCode code = current.CheckSharePointDatabase(parentWindow, databaseName, databaseGuid);
            // Any code other than Pass throws. The flag pair (true, false) sets this case apart
            // from the no-core case (false, false) and the OEM case (false, true).
            if (code != ClientErrorCode.Pass)
            {
                throw new UnlicensedSharePointDatabaseException(
                    StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_STORE_GUID), connectionString, true, false);
            }
            return true;
        }

        /// <summary>The OEM check on the source path; a failure throws UnlicensedSharePointDatabaseException.</summary>
        public static void OEMChecks(IWin32Window parentWindow, SPSqlLibConnectionStringBuilder connectionString)
        {
            // With no core, the check skips straight to the throw with the generic not-licensed
            // text.
            IClmLicensing current = licensing;
            string errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SOFTWARE_NOT_LICENSED);
            if (current != null)
            {
                string oemMessage;
                ClientErrorCode code = current.IsAValidOEMPath(parentWindow, connectionString.PrimaryFile, out oemMessage);
                // Both Pass and None let the path through.
                if (code == ClientErrorCode.Pass || code == ClientErrorCode.None)
                {
                    return;
                }
                // A message from the core replaces the generic text only when it is not empty.
                if (!string.IsNullOrEmpty(oemMessage))
                {
                    errorMessage = oemMessage;
                }
            }
            throw new UnlicensedSharePointDatabaseException(errorMessage, connectionString, false, true);
        }

        /// <summary>Whether the licence limits the content size that may be opened, and to how many terabytes.</summary>
        public static bool IsTerabyteEnforcementActive(IWin32Window parentWindow, out decimal terabyteLimit, out bool isSubscription)
        {
            // The outputs are set before any early return, so callers always see zero and false on
            // refusal.
            terabyteLimit = 0;
            isSubscription = false;
            IClmLicensing current = licensing;
            if (current == null)
            {
                return false;
            }
            bool enforced;
            // A failed limit query is reported as no enforcement.
            if (current.GetTerabyteLimit(parentWindow, out terabyteLimit, out enforced) != ClientErrorCode.Pass)
            {
                return false;
            }
            bool online;
            // Subscription means the online check passed and reported the licence as online. It
            // does not affect the return value.
            isSubscription = current.CheckIfLicenseIsOnline(parentWindow, out online) == ClientErrorCode.Pass && online;
            return enforced;
        }

        /// <summary>The static capacity check: the database must fit in the licensed terabytes.</summary>
        public static bool CheckTerabyteLimit(IWin32Window parentWindow, DbConnectionStringBuilder connectionString, ulong databaseBytes, decimal terabyteLimit)
        {
            // With no core, this refuses without a message.
            if (licensing == null)
            {
                return false;
            }
            // The comparison is inclusive, so a database exactly at the converted limit passes.
            if (databaseBytes <= SizeFormat.ConvertTerabytesToBytes(terabyteLimit))
            {
                return true;
            }
            // This is the only refusal path here that shows a message.
            ShowMessage(parentWindow, null, StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_EXCEED_TB_LIMIT), false);
            return false;
        }

        /// <summary>The online capacity check: the licence server must accept the database's size.</summary>
        public static bool CanDatabaseBeOpenedUsingOnlineEnforcement(IWin32Window parentWindow, Guid databaseGuid, DbConnectionStringBuilder connectionString, ulong databaseBytes)
        {
            IClmLicensing current = licensing;
            if (current == null)
            {
                return false;
            }
            ClientErrorCode code = current.CheckTerabyteLimit(parentWindow, databaseGuid, databaseBytes);
            switch (code)
            {
                case ClientErrorCode.Pass:
                // The server accepted the size as it stands.
                case ClientErrorCode.TBEnforcementSPDatabaseCanBeOpened:
                    return true;
                case ClientErrorCode.TBEnforcementSPDatabaseCanBeOpenedIfRegisteredOrUpdated:
                    // Answering No refuses without contacting the server again.
                    if (DialogResult.Yes != MessageBox.Show(parentWindow,
                            StringExpander.ExpandTokenisedString(Resources.STR_LIC_PROMPT_CAPACITY_UPDATE),
                            StringExpander.ExpandTokenisedString(Resources.STR_LIC_PROMPT_CAPACITY_UPDATE_CAPTION),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        return false;
                    }
                    // Answering Yes registers or updates the database with the server. The
                    // database opens only when that returns Pass.
                    return current.ProcessSPDatabase(parentWindow, databaseGuid, databaseBytes) == ClientErrorCode.Pass;
                // This gets its own capacity text rather than the general refusal text.
                case ClientErrorCode.TBEnforcementSPDatabaseWillExceedLimit:
                    ShowMessage(parentWindow, null, StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_EXCEED_ONLINE_CAPACITY_LIMIT), false);
                    return false;
                default:
                    // Other codes use the standard refusal messages, so FailAlreadyHandled and
                    // ExitImmediately refuse silently.
                    ShowRefusal(parentWindow, null, code, false);
                    return false;
            }
        }

        private static ClientErrorCode GeneralCheck(IWin32Window parentWindow)
        {
            IClmLicensing current = licensing;
            if (current == null)
            {
                // The missing core is reported as a code rather than thrown, so ValidateLicensing
                // shows the generic text.
                return ClientErrorCode.MissingLicenseFile;
            }
            try
            {
                // Any exception is logged and becomes Fail, which IsPass rejects and
                // MessageForCode shows as the generic not-licensed text.
                return current.GeneralLicenseCheck(parentWindow);
            }
            catch (Exception ex)
            {
                Logger.Fail("SharePointClmSecurity::GeneralCheck " + ex.Message, true);
                return ClientErrorCode.Fail;
            }
        }

        private static ClientErrorCode AgentCheck(IWin32Window parentWindow, PowerControlsAgent agent)
        {
            IClmLicensing current = licensing;
            if (current == null)
            {
                // A missing core gives MissingLicenseFile, which ValidateLicensingAgentsOnly
                // passes on unchanged.
                return ClientErrorCode.MissingLicenseFile;
            }
            try
            {
                // An exception becomes Fail, which ValidateLicensingAgentsOnly then shows as
                // AgentNotAvailable.
                return current.CheckAgentKey(parentWindow, agent);
            }
            catch (Exception ex)
            {
                Logger.Fail("SharePointClmSecurity::AgentCheck " + ex.Message, true);
                return ClientErrorCode.Fail;
            }
        }

        /// <summary>Pass, and, where warnings are allowed, the states that let the program run with a warning.</summary>
        private static bool IsPass(ClientErrorCode code, bool warningAllowed)
        {
            if (code == ClientErrorCode.Pass)
            {
                return true;
            }
            // Example: GracePeriodActive with warningAllowed false is a refusal, and
            // ValidateLicensing shows the refusal message.
            return warningAllowed && (code == ClientErrorCode.GracePeriodActive || code == ClientErrorCode.StaticLicenseInEffect);
        }

        private static void ShowWarning(IWin32Window parentWindow, ClientErrorCode code)
        {
            // GracePeriodActive gets the expiry warning. StaticLicenseInEffect gets the
            // subscription warning text.
            string text = code == ClientErrorCode.GracePeriodActive
                ? StringExpander.ExpandTokenisedString(Resources.STR_LIC_EXPIRE_WARNING)
                : StringExpander.ExpandTokenisedString(Resources.STR_LIC_SUBSCRIPTION_WARNING_HEADING);
            MessageBox.Show(parentWindow, text, StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_WARNING_CAPTION),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>Shows why the licence refuses; returns whether the user imported another licence.</summary>
        private static bool ShowRefusal(IWin32Window parentWindow, string heading, ClientErrorCode code, bool showLicenseInfo)
        {
            // These codes show nothing and return false, so ValidateLicensing returns false
            // without looping.
            if (code == ClientErrorCode.FailAlreadyHandled || code == ClientErrorCode.ExitImmediately)
            {
                return false;
            }
            return ShowMessage(parentWindow, heading, MessageForCode(code), showLicenseInfo);
        }

        private static bool ShowMessage(IWin32Window parentWindow, string heading, string message, bool showLicenseInfo)
        {
            // The message is logged before it is shown, whichever box shows it.
            Logger.Write("SharePointClmSecurity: " + message, System.Diagnostics.TraceLevel.Warning);
            string caption = StringExpander.ExpandTokenisedString(Resources.STR_LIC_CAPTION_LICENSE_ERROR);
            // A null or empty heading falls back to the long product name.
            string header = string.IsNullOrEmpty(heading) ? StringExpander.ExpandTokenisedString(Resources.STR_PRODUCT_NAME_LONG) : heading;
            IMessageBoxProvider provider = messageBoxProvider;
            if (provider == null)
            {
                // The fallback joins the heading and message with a newline. It can't import a
                // licence, so it returns false.
                MessageBox.Show(parentWindow, header + Environment.NewLine + message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            bool licenseFileHasChanged;
            // The buy-now button's visibility is asked of the core each time a message is shown.
            provider.ShowValnenixMessageBox(parentWindow, caption, header, message, CheckIfShowBuyNowButton(), showLicenseInfo,
                                            MessageBoxIcon.Stop, true, out licenseFileHasChanged);
            // Requiring a live core keeps ValidateLicensing from looping when a licence changed
            // but no core is present.
            return licenseFileHasChanged && licensing != null;
        }

        private static string MessageForCode(ClientErrorCode code)
        {
            // Codes without their own case, such as MissingLicenseFile and Fail, use the generic
            // not-licensed text.
            switch (code)
            {
                case ClientErrorCode.InvalidLicenseFile:
                case ClientErrorCode.InvalidLicenseKey:
                    return StringExpander.ExpandTokenisedString(Resources.STR_LIC_BAD_LIC);
                case ClientErrorCode.SubscriptionExpired:
                case ClientErrorCode.GracePeriodExpired:
                    return StringExpander.ExpandTokenisedString(Resources.STR_LICENSE_EXPIRED);
                case ClientErrorCode.InvalidHaspKey:
                    return StringExpander.ExpandTokenisedString(Resources.STR_HASP_FAIL_CODE);
                case ClientErrorCode.AgentNotAvailable:
                    return StringExpander.ExpandTokenisedString(Resources.STR_AGENT_NOT_AVAILABLE_CAPTION);
                case ClientErrorCode.DatabaseNotLicensed:
                    return StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_STORE_GUID);
                case ClientErrorCode.OnlineLicenseDeactivated:
                    return StringExpander.ExpandTokenisedString(Resources.STR_ONLINE_LICENSE_DEACTIVATED);
                case ClientErrorCode.OnlineLicenseNoCommunication:
                    return StringExpander.ExpandTokenisedString(Resources.STR_ONLINE_LICENSE_NO_COMMUNICATION);
                case ClientErrorCode.OnlineLicenseNotExists:
                    return StringExpander.ExpandTokenisedString(Resources.STR_ONLINE_LICENSE_NOT_EXISTS);
                default:
                    return StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SOFTWARE_NOT_LICENSED);
            }
        }
    }
}
