/*
 * Answers whether a server can be reached with given credentials, using its own NaServerInfo and a
 * fresh connection.
 */
using Valnenix.NaWrapper.Interfaces;

namespace Valnenix.NaWrapper
{
    public class NaServerAvailabilityChecker
    {
        private readonly INaServerInfo _serverInfo;

        public NaServerAvailabilityChecker()
        {
            _serverInfo = new NaServerInfo();
        }

        public bool CheckAvailability(string serverAddress, string username, string password)
        {
            // Each call builds a new server object, so nothing is cached between checks.
            var server = new NaServerFactory().CreateServer(serverAddress, username, password);
            return _serverInfo.CheckServerAvailability(server);
        }
    }
}
