/*
 * Creates NetApp.Manage connections using API version 1.21 with admin credentials set, returned
 * wrapped in NaServerAdapter.
 */
using NetApp.Manage;

using Valnenix.NaWrapper.Interfaces;

namespace Valnenix.NaWrapper
{
    public class NaServerFactory : INaServerFactory
    {
        private const int ApiMajorVersion = 1;
        private const int ApiMinorVersion = 21;

        public INaServer CreateServer(string serverAddress, string username, string password)
        {
            var naServer = new NaServer(serverAddress, ApiMajorVersion, ApiMinorVersion);
            // Credentials are set before wrapping, so callers receive a ready-to-use INaServer.
            naServer.SetAdminUser(username, password);
            return new NaServerAdapter(naServer);
        }
    }
}
