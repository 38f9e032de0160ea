/*
 * Answers three questions about an ONTAP server through the INaServer passed in, keeping no state
 * of its own. IsClustered reads the is-clustered child of system-get-version and rethrows any
 * error after logging it. SetVirtualServer and CheckServerAvailability log and swallow errors.
 * SetVirtualServer changes the caller's server by assigning its Vserver, so later calls on that
 * server run against the chosen vserver.
 */
using System;
using System.Diagnostics;

using NetApp.Manage;

using Valnenix.Diagnostics;
using Valnenix.NaWrapper.Interfaces;

namespace Valnenix.NaWrapper
{
    public class NaServerInfo : INaServerInfo
    {
        public bool IsClustered(INaServer server)
        {
            Logger.MethodStart("NaServerHelper.IsClustered");
            try
            {
                var api = new NaElement("system-get-version");
                // C# string == is ordinal, so only the exact text "true" counts; "TRUE" or null
                // content gives false.
                return "true" == server.InvokeElem(api).GetChildContent("is-clustered");
            }
            catch (NaAuthException naAuthException)
            {
                Logger.Write("Authorization Failed: " + naAuthException.Message, TraceLevel.Error);
                // Rethrow keeps the original stack; callers such as AsupSender must catch.
                throw;
            }
            catch (NaApiFailedException naApiFailedException)
            {
                Logger.Write("API FAILED: " + naApiFailedException.Message, TraceLevel.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Write("Unexpected error: " + ex.Message, TraceLevel.Error);
                throw;
            }
            finally
            {
                Logger.MethodEnd("NaServerHelper.IsClustered");
            }
        }

        public void SetVirtualServer(INaServer server, string vServerId)
        {
            Logger.MethodStart("NaServerHelper.SetVirtualServer");
            try
            {
                // A vserver-get-iter request asking only for the vserver-name attribute and at
                // most one record.
                var api = new NaElement("vserver-get-iter");

                var desiredAttributes = new NaElement("desired-attributes");
                api.AddChildElement(desiredAttributes);

                var vserverInfo = new NaElement("vserver-info");
                desiredAttributes.AddChildElement(vserverInfo);
                // An empty child inside desired-attributes marks vserver-name as the one field to
                // return.
                vserverInfo.AddNewChild("vserver-name", string.Empty);

                api.AddNewChild("max-records", "1");

                // Without an id no query is added, so the first vserver the server lists is
                // chosen.
                if (!string.IsNullOrEmpty(vServerId))
                {
                    var query = new NaElement("query");
                    api.AddChildElement(query);
                    var vserverInfo1 = new NaElement("vserver-info");
                    query.AddChildElement(vserverInfo1);
                    vserverInfo1.AddNewChild("uuid", vServerId);
                }

                NaElement results = server.InvokeElem(api);

                bool vServerFound = false;
                // A num-records of "0" means no match; the count check below also guards an empty
                // attributes-list.
                if (results.GetChildByName("num-records").GetContent() != "0")
                {
                    var vServers = results.GetChildByName("attributes-list").GetChildren();
                    if (vServers.Count > 0)
                    {
                        // Assigning Vserver mutates the caller's server, so later InvokeElem calls
                        // on it target this vserver.
                        server.Vserver = vServers[0].GetChildContent("vserver-name");
                        Logger.Write("Found VServer! Name:" + server.Vserver, TraceLevel.Info);
                        vServerFound = true;
                    }
                }

                if (!vServerFound)
                {
                    Logger.Write("Unable to find correct VServer", TraceLevel.Error);
                    // A specific uuid that matched nothing falls back once to the unfiltered
                    // lookup; the null id ends recursion because this branch is then skipped.
                    if (!string.IsNullOrEmpty(vServerId))
                    {
                        SetVirtualServer(server, null);
                    }
                }
            }
            catch (NaAuthException naAuthException)
            {
                // Errors here are only logged, leaving server.Vserver as it was; callers cannot
                // tell failure from success.
                Logger.Write("Authorization Failed: " + naAuthException.Message, TraceLevel.Error);
            }
            catch (NaApiFailedException naApiFailedException)
            {
                Logger.Write("API FAILED: " + naApiFailedException.Message, TraceLevel.Error);
            }
            catch (Exception ex)
            {
                Logger.Write("Unexpected error: " + ex.Message, TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd("NaServerHelper.SetVirtualServer");
            }
        }

        public bool CheckServerAvailability(INaServer naServer)
        {
            try
            {
                var api = new NaElement("system-get-version");
                // Only success matters; the response content is ignored.
                naServer.InvokeElem(api);

                // we got past the above without error, the filer must be available.
                return true;
            }
            catch (NaAuthException naAuthException)
            {
                Logger.Write("Authorization Failed: " + naAuthException.Message, TraceLevel.Error);
            }
            catch (NaApiFailedException naApiFailedException)
            {
                Logger.Write("API FAILED: " + naApiFailedException.Message, TraceLevel.Error);
            }
            catch (Exception ex)
            {
                Logger.Write("Unexpected error: " + ex.Message, TraceLevel.Error);
            }

            // Reached after any caught exception, each already logged.
            return false;
        }
    }
}
