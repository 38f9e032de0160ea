/*
 * Holds one licensing object for the whole program in static state; Initialize creates it and
 * Close releases it, and every other member tests it and refuses or returns a plain default while
 * it is null. ValidateLicensing runs the general check, then each requested agent in order, and on
 * failure shows a message box built by GetLicenceMessage, looping back through all checks on
 * Retry. OEMChecks applies the per-database check only to SqlLib connection builders and reports
 * failure by throwing UnlicensedDatabaseException. Before Initialize, or after Close, the checks
 * fail as if the licence file were missing.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using Valnenix.CLM;
using Valnenix.CLM.CLS;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.SqlLib;
using Valnenix.Logging;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// The SQL program's bridge to the licensing layer (Valnenix.CLM): sets it up for this program,
    /// runs the general and feature (agent) checks, shows the product's licence message when a
    /// check fails, and answers the About box and the message boxes.
    /// </summary>
    public static class SqlClmSecurity
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SqlClmSecurity));
        /// <summary>
        /// Null until Initialize succeeds, and null again after a failed set-up or after Close.
        /// </summary>
        private static IClmLicensing licensing;
        /// <summary>
        /// Set by Initialize even when the licensing set-up throws; while it is null, a failed
        /// check returns false without showing anything.
        /// </summary>
        private static IMessageBoxProvider messageBoxProvider;

        /// <summary>
        /// The message boxes are stored before the set-up that may throw, so a failure can still be
        /// shown later. The client id is read once here and passed on with the owner window, the
        /// executable folder and new encryption and enforcement dictionaries.
        /// </summary>
        public static void Initialize(SqlClientIdProvider clientIdProvider, IWin32Window ownerWindow, string executableDirectory, IMessageBoxProvider messageBoxes)
        {
            messageBoxProvider = messageBoxes;
            try
            {
                licensing = Definitions.GetClmLicensing(clientIdProvider.GetClientId(), new OasConnectInfo(ownerWindow), ownerWindow,
                                                        executableDirectory, new EncryptionDictionary(), new EnforcementDictionary());
            }
            catch (Exception ex)
            {
                // Without a licensing layer every check below refuses.
                Logger.Error("The licensing could not be set up: " + ex.Message, ex);
                licensing = null;
            }
        }

        /// <summary>
        /// The general licence check, then the check of each agent asked for. A failure shows the
        /// licence message with the licence-information button; when the licence is changed there
        /// (Retry) the checks run again.
        /// </summary>
        public static bool ValidateLicensing(IWin32Window parentWindow, string agentInactiveHeading, List<PowerControlsAgent> additionalAgentsToCheck, bool warningAllowed, bool isStartupCheck)
        {
            // Loops only when the user picks Retry in the failure box; every other outcome
            // returns. Each pass starts again from the general check, so a licence changed in the
            // dialog is checked in full.
            while (true)
            {
                var failedAgent = (PowerControlsAgent?)null;
                // With no licensing layer the result is MissingLicenseFile, which
                // GetLicenceMessage turns into the generic licence message.
                var code = licensing == null ? ClientErrorCode.MissingLicenseFile : licensing.GeneralLicenseCheck(parentWindow);
                // Agents are checked only after the general check passes, and a null list means no
                // agent checks; licensing cannot be null here, because a null layer yields
                // MissingLicenseFile.
                if (code == ClientErrorCode.Pass && additionalAgentsToCheck != null)
                {
                    foreach (var agent in additionalAgentsToCheck)
                    {
                        // The first failing agent stops the loop and is kept for the heading and
                        // the message; with agents A, B and C where B fails, C is never checked.
                        code = licensing.CheckAgentKey(parentWindow, agent);
                        if (code != ClientErrorCode.Pass)
                        {
                            failedAgent = agent;
                            break;
                        }
                    }
                }

                if (code == ClientErrorCode.Pass)
                    return true;

                Logger.Info("Licence check failed: " + code);
                // These codes mean the licensing layer has already dealt with the failure or wants
                // the program to exit, so no second message is shown; without a message box
                // provider nothing can be shown at all.
                if (code == ClientErrorCode.FailAlreadyHandled || code == ClientErrorCode.ExitImmediately || messageBoxProvider == null)
                    return false;

                // The caller's heading is used only for an agent failure and only when it is
                // non-empty; a general failure always gets the generic header.
                var header = failedAgent.HasValue && !string.IsNullOrEmpty(agentInactiveHeading)
                                 ? agentInactiveHeading
                                 : StringExpander.ExpandTokenisedString(Resources.STR_GENERIC_LICENCE_ERROR_HEADER);
                bool licenseFileHasChanged;
                // The out flag for a changed licence file is not read afterwards; only a Retry
                // result decides whether the checks run again.
                var result = messageBoxProvider.ShowValnenixMessageBox(parentWindow,
                    StringExpander.ExpandTokenisedString(Resources.STR_LIC_CAPTION_LICENSE_ERROR), header,
                    GetLicenceMessage(code, failedAgent), ShouldShowBuyNowButton(), true, MessageBoxIcon.Error, true, out licenseFileHasChanged);
                // Any result other than Retry, such as closing the box, ends the check with false.
                if (result != DialogResult.Retry)
                    return false;
            }
        }

        public static DialogResult ShowLicenseDialog(IWin32Window parentWindow, out bool licenseFileHasChanged)
        {
            // Without a licensing layer no dialog is shown: the result is Cancel and the out flag
            // stays false.
            licenseFileHasChanged = false;
            return licensing == null ? DialogResult.Cancel : licensing.ShowLicenseDialog(parentWindow, out licenseFileHasChanged);
        }

        /// <summary>
        /// The per-database (OEM) check of a source about to be opened.
        /// </summary>
        public static void OEMChecks(IWin32Window parentWindow, DbConnectionStringBuilder connectionStringBuilder)
        {
            // Only SqlLib connection builders are checked; any other builder type, or a null
            // builder, returns without a check.
            var source = connectionStringBuilder as SqlLibConnectionStringBuilder;
            if (source == null)
                return;

            // This generic text is the message only when there is no licensing layer; otherwise
            // IsAValidOEMPath replaces it through its out argument.
            string errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SOFTWARE_NOT_LICENSED);
            // The source's primary file is the path checked; any code other than Pass throws, so a
            // caller goes on to open the database only when this method returns.
            var code = licensing == null ? ClientErrorCode.FailOEM : licensing.IsAValidOEMPath(parentWindow, source.PrimaryFile, out errorMessage);
            if (code != ClientErrorCode.Pass)
                throw new UnlicensedDatabaseException(errorMessage);
        }

        public static bool ShouldShowBuyNowButton()
        {
            // False whenever there is no licensing layer.
            return licensing != null && licensing.ShouldBuyNowButtonBeVisible();
        }

        public static bool GetHaspKeyId(bool readFromHasp, out string id)
        {
            id = string.Empty;
            // With no licensing layer the result is false and id stays empty; readFromHasp is
            // passed on unchanged.
            return licensing != null && licensing.GetHaspKeyId(readFromHasp, out id);
        }

        public static void Close()
        {
            // A second call does nothing; after Close every check behaves as if set-up had failed,
            // until Initialize runs again.
            if (licensing != null)
            {
                licensing.Dispose();
                licensing = null;
            }
        }

        /// <summary>
        /// Maps a failure code to its message text; most codes choose a resource that is expanded
        /// at the end, while two return early because they fill a value into a format.
        /// </summary>
        private static string GetLicenceMessage(ClientErrorCode code, PowerControlsAgent? failedAgent)
        {
            string resource;
            switch (code)
            {
                case ClientErrorCode.MissingLicenseFile:
                    resource = Resources.STR_GENERIC_LICENSE_ERROR_MESSAGE;
                    break;
                case ClientErrorCode.InvalidLicenseFile:
                case ClientErrorCode.InvalidLicenseKey:
                    resource = Resources.STR_LIC_BAD_LIC;
                    break;
                case ClientErrorCode.InvalidHaspKey:
                    // The code's integer value fills the format's first placeholder.
                    return string.Format(StringExpander.ExpandTokenisedString(Resources.STR_HASP_FAIL_CODE), (int)code);
                case ClientErrorCode.SubscriptionExpired:
                    resource = Resources.STR_LICENSE_EXPIRED;
                    break;
                case ClientErrorCode.AgentNotAvailable:
                    // Names the agent that failed; when none did, because the code came from the
                    // general check, the umbrella SQL agent name is used instead.
                    return string.Format(StringExpander.ExpandTokenisedString(Resources.STR_X_NOT_AVAILABLE),
                                         failedAgent.HasValue ? failedAgent.Value.ToString() : StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SQL));
                case ClientErrorCode.OnlineLicenseDeactivated:
                    resource = Resources.STR_ONLINE_LICENSE_DEACTIVATED;
                    break;
                case ClientErrorCode.OnlineLicenseNoCommunication:
                    resource = Resources.STR_ONLINE_LICENSE_NO_COMMUNICATION;
                    break;
                case ClientErrorCode.OnlineLicenseNotExists:
                    resource = Resources.STR_ONLINE_LICENSE_NOT_EXISTS;
                    break;
                case ClientErrorCode.ActivationRequired:
                    resource = Resources.STR_ERR_ONLINE_LICENSE_ACTIVATION_REQUIRED;
                    break;
                // Any code without its own text gets the default licence error message.
                default:
                    resource = Resources.STR_DEFAULT_LICENSE_ERROR;
                    break;
            }
            return StringExpander.ExpandTokenisedString(resource);
        }
    }
}
