using System;
using System.Diagnostics;

using NetApp.Manage;

using Valnenix.Diagnostics;
using Valnenix.NaWrapper.Interfaces;

namespace Valnenix.NaWrapper
{
    /// <summary>
    /// Static entry point that probes an address for an ONTAP server without holding any
    /// credentials.
    /// </summary>
    public static class NaFacade
    {
        /// <summary>
        /// Does the NA check to detect if an OnTap (NetApp Manage) server is running at the address.
        /// </summary>
        /// <param name="serverName">Name of the server we want to check.</param>
        /// <returns>
        ///   <c>true</c> if filer was detected, else <c>false</c>.
        /// </returns>
        public static bool DoNaCheck(string serverName)
        {
            try
            {
                // Empty credentials on purpose: a live appliance answers by rejecting
                // authentication, and that rejection is the detection signal.
                INaServer naServer = new NaServerFactory().CreateServer(serverName, "", "");
                var apiWhoAmI = new NaElement("");
                naServer.InvokeElem(apiWhoAmI);
                throw new NotImplementedException("Unless we somehow got in without any credentials, we should never get here.");
            }
            catch (NaAuthException)
            {
                Logger.Write("Filer detected!", TraceLevel.Info);
                return true;
            }
            catch (Exception x)
            {
                Logger.Write(string.Format("Check failed: {0}", x), TraceLevel.Error);
                return false;
            }
        }
    }
}
