using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Valnenix.General;
using Valnenix.AdminServer.Common.Tokeniser;

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// Encapsulates a method of manipulating the registry for the server's purposes.
    /// All methods of this class are static.
    /// </summary>
    public class ASRegistryManager
    {
        /// <summary>
        /// Name for the local server entry.
        /// </summary>
        public const String REG_LOCALSERVER = "Local Connection";
        /// <summary>
        /// Prepends the index based name for a server. To get a name for a server from the list managed by the tool on a client, this prefix is added the server base index.
        /// </summary>
        public const String REG_SERVER_PREFIX = "Server ";

        /// <summary>
        /// We access a set of servers put in the user registry by the admin ui, here.  The user registry is kept seperate from the local machine registry to keep server settings from clashing with
        /// any other server instance's on the same machine.
        /// </summary>
        /// <returns></returns>
        /// 
        public static List<ServerInfo> Client_GetServerListFromRegistry()
        {
            List<ServerInfo> serverList = new List<ServerInfo>();


            // The server list is opened read-only from the current user's hive.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(ASRegistryManager.RegistryPathBase + @"\Servers", false);
            if (key != null)
            {
                // The bound uses <= so that a list numbered from one can still reach its last
                // entry. For example, 3 values named "Server 1" to "Server 3" are read with index
                // 0 to 3.
                for (Int32 index = 0; index <= key.ValueCount; index++)
                {
                    string encodedServer = (string)key.GetValue(REG_SERVER_PREFIX + index.ToString());

                    if (encodedServer == null) // we end if not intialised or no more servers
                    {
                        // A missing "Server 0" is skipped, but the first missing name after that
                        // ends the list, so a gap in the numbering hides every entry above it.
                        if (index == 0) // entries may be numbered from zero or from one
                            continue;
                        break;
                    }

                    string locationSource, serverInfo;

                    DecodeRegistryServerString(encodedServer, out locationSource, out serverInfo);

                    // The stored source label is decoded back into an enum; an unrecognised label
                    // becomes Unknown.
                    ServerInfo server = new ServerInfo(serverInfo, ServerInfo.LocationSourceFromString(locationSource));

                    serverList.Add(server);
                }

            }
            return serverList;
        }

        private static void DecodeRegistryServerString(string serverString, out string source, out string serverInfo)
        {
            // The encoded entry is "[source];[serverInfo]", which
            // Client_PutServerAddressInRegistry writes.
            source = StringOperations.GetBracketedStringWithIndex(serverString, 0, ';'); // zero based indexing here
            serverInfo = StringOperations.GetBracketedStringWithIndex(serverString, 1, ';'); // zero based indexing here
        }
        /// <summary>
        /// Put the recorded local server address and port in the registry.
        /// </summary>
        /// <param name="serverInfo"></param>
        public static void Client_PutLocalServerAddressInRegistry(ServerInfo serverInfo)
        {
            // The local server is kept under LocalMachine, unlike the per-user list, so writing it
            // needs rights to that hive.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(ASRegistryManager.RegistryPathBase, true);

            if (key == null)
                key = Registry.LocalMachine.CreateSubKey(ASRegistryManager.RegistryPathBase);

            key.SetValue(ASRegistryManager.REG_LOCALSERVER, serverInfo.ToString());
        }
        /// <summary>
        /// Gets the local server address and port.
        /// </summary>
        /// <returns></returns>
        public static ServerInfo Client_GetLocalServerAddressFromRegistry()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(ASRegistryManager.RegistryPathBase);

            if (key != null)
            {
                String str = key.GetValue(ASRegistryManager.REG_LOCALSERVER) as string;

                if (str != null)
                {
                    try
                    {
                        // A value that cannot be parsed is treated the same as a missing one, and
                        // null is returned.
                        return new ServerInfo(str, ServerInfo.ServerLocationSource.Registry);
                    }
                    catch
                    {
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Call to clear the users server list maintained in the registry.
        /// </summary>
        public static void Client_ClearServerListFromRegistry()
        {
            // on error the whole tree atrribute should silently fail on a non existent key, which is what we want for zeroing
            try
            {
                // Any failure, including a key that does not exist, is ignored, so clearing an
                // empty list succeeds silently.
                Registry.CurrentUser.DeleteSubKeyTree(RegistryPathBase + @"\Servers");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Put a server address in the registry under the name 'Server n', where n is the index.
        /// </summary>
        /// <param name="serverInfo"></param>
        /// <param name="index"></param>
        public static void Client_PutServerAddressInRegistry(ServerInfo serverInfo, UInt32 index)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(ASRegistryManager.RegistryPathBase + @"\Servers", true);

            if (key == null)
                key = Registry.CurrentUser.CreateSubKey(ASRegistryManager.RegistryPathBase + @"\Servers");

            // The location source is stored first and the encoded server second, and
            // DecodeRegistryServerString reads them in that order.
            string encoded = StringOperations.BracketString(ServerInfo.StringFromLocationSource(serverInfo.LocationSource)) + ";" + StringOperations.BracketString(serverInfo.ToString());

            key.SetValue(IndexedRegistryServerName (index), encoded, RegistryValueKind.String);
        }
        /// <summary>
        /// This registry method returns the index of the server in the registry, first by searching for a matching entry and, if not found, by registering it
        /// under the next free index.
        /// </summary>
        /// <param name="serverInfo"></param>
        /// <returns>The index for the server</returns>
        public static UInt32 Client_PutServerAddressInRegistry(ServerInfo serverInfo)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(ASRegistryManager.RegistryPathBase + @"\Servers", true);

            if (key == null)
                key = Registry.CurrentUser.CreateSubKey(ASRegistryManager.RegistryPathBase + @"\Servers");

            UInt32 index = 0;

            // The search starts at zero and stops at the first free name. A match is found by
            // comparing the encoded address and port; the location source is not compared.
            while (index < UInt16.MaxValue)
            {
                String candidate = (String)key.GetValue(IndexedRegistryServerName(index));

                if (candidate == null)
                    break;
                
                String candidate_encoded;
                String candidate_serverInfo;

                DecodeRegistryServerString(candidate, out candidate_encoded, out candidate_serverInfo);

                if (candidate_serverInfo == serverInfo.ToString()) // a strong id. same machine same port number gets no space
                    return index;
                index += 1;
            }

            // When every index up to 65534 is taken, nothing is written and UInt16.MaxValue is
            // returned.
            if (index < UInt16.MaxValue)
                ASRegistryManager.Client_PutServerAddressInRegistry(serverInfo, index);


            return index;
        }

        private static string IndexedRegistryServerName(uint index)
        {
            return REG_SERVER_PREFIX + index.ToString();
        }

        /// <summary>
        /// Returns the base path in the registry for use the server.
        /// </summary>
        public static String RegistryPathBase
        {
            // The trailing "\" is appended to the token before it is expanded.
            get { return Expander.ExpandTokenisedString(TokenisedStrings.STR_REG_ROOT_PATH + @"\"); }
        }
    }
}
