/*
 * Sends one event to an ONTAP system as an ems-autosupport-log request and reports the outcome as
 * a bool instead of throwing. LogMessage first asks the injected INaServerInfo whether the server
 * is clustered. If it is, LogMessage has it select a vserver on the shared _server, then builds
 * and invokes the request on that same server. A status other than "passed", or any exception,
 * goes to the overridable AsupLogFailed hook, which by default logs the event details.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using NetApp.Manage;

using Valnenix.Diagnostics;
using Valnenix.NaWrapper.Interfaces;

namespace Valnenix.NaWrapper.Asup
{
    public class AsupSender : IAsupSender
    {
        private readonly INaServer _server;
        private readonly INaServerInfo _naServerInfo;

        public AsupSender(INaServerInfo naServerInfo, INaServer naServer)
        {
            _naServerInfo = naServerInfo;
            _server = naServer;
        }

        public bool LogMessage(AsupLogParams logParams)
        {
            Logger.MethodStart("AsupSender.LogMessage");
            bool result = false;

            try
            {
                // IsClustered rethrows its errors, so an unreachable or rejecting server lands in
                // the catch blocks below and the method returns false without sending.
                if (_naServerInfo.IsClustered(_server))
                {
                    // With NaServerInfo, a null id picks the first listed vserver and sets its
                    // name on _server.Vserver, so the request below runs in that vserver.
                    SetVirtualServer(null);
                }

                NaElement logElement = new NaElement("ems-autosupport-log");
                logElement.AddNewChild("computer-name", logParams.ComputerName);
                logElement.AddNewChild("event-id", logParams.EventId.ToString(CultureInfo.InvariantCulture));
                logElement.AddNewChild("event-source", logParams.EventSource);
                logElement.AddNewChild("app-version", logParams.AppVersion);
                logElement.AddNewChild("category", logParams.Category);
                logElement.AddNewChild("event-description", logParams.EventDescription);
                // Format "D" sends the enum's number rather than its name, e.g. LogLevel.Warning
                // becomes "4".
                logElement.AddNewChild("log-level", logParams.LogLevel.ToString("D"));
                // bool.ToString gives "True" or "False"; lowercasing yields "true" or "false".
                logElement.AddNewChild("auto-support", logParams.AutoSupport.ToString().ToLowerInvariant());

                var xmlResult = _server.InvokeElem(logElement);

                // Case-insensitive ordinal match, so "PASSED" also counts; any other status,
                // including null, is treated as failure.
                if (string.Compare(xmlResult.GetAttr("status"), "passed", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = true;
                }
                else
                {
                    AsupLogFailed(logParams.ComputerName, logParams.EventSource, logParams.AppVersion, logParams.EventId, logParams.EventDescription);
                }
            }
            catch (NaAuthException naAuthException)
            {
                Logger.Write("Authorization Failed: " + naAuthException.Message, TraceLevel.Error);
                AsupLogFailed(logParams.ComputerName, logParams.EventSource, logParams.AppVersion, logParams.EventId, logParams.EventDescription);
            }
            catch (NaApiFailedException naApiFailedException)
            {
                Logger.Write("API FAILED: " + naApiFailedException.Message, TraceLevel.Error);
                AsupLogFailed(logParams.ComputerName, logParams.EventSource, logParams.AppVersion, logParams.EventId, logParams.EventDescription);
            }
            catch (Exception ex)
            {
                // The catch-all keeps the method from throwing; like the branches above, it logs,
                // calls AsupLogFailed, and leaves result false.
                Logger.Write("Unexpected error: " + ex.Message, TraceLevel.Error);
                AsupLogFailed(logParams.ComputerName, logParams.EventSource, logParams.AppVersion, logParams.EventId, logParams.EventDescription);
            }
            finally
            {
                Logger.MethodEnd("AsupSender.LogMessage");
            }

            return result;
        }

        private void SetVirtualServer(string vServerId)
        {
            _naServerInfo.SetVirtualServer(_server, vServerId);
        }

        /// <summary>
        /// Called when the LogMessage fails.
        /// </summary>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="eventSource">The event source.</param>
        /// <param name="appVersion">The app version.</param>
        /// <param name="eventId">The event id.</param>
        /// <param name="eventDescription">The event description.</param>
        protected virtual void AsupLogFailed(string computerName,
                                        string eventSource,
                                        string appVersion,
                                        uint eventId,
                                        string eventDescription)
        {
            // Overriders can react differently; this base version only writes the five fields, one
            // per line, at error level.
            Logger.Write(
                String.Format(
                    "Failed to log asup message.\nComputer Name: {0}\nEvent Source: {1}\nApp Version: {2}\nEvent Id: {3}\nEvent Description: {4}",
                    computerName, eventSource, appVersion,
                    eventId, eventDescription),
                TraceLevel.Error);
        }
    }
}
