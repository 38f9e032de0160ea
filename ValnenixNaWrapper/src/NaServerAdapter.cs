/*
 * Wraps a NetApp.Manage NaServer behind INaServer, forwarding invocations and the Vserver property
 * unchanged, so other classes can depend on the interface rather than the concrete type.
 */
using NetApp.Manage;

using Valnenix.NaWrapper.Interfaces;

namespace Valnenix.NaWrapper
{
    public class NaServerAdapter : INaServer
    {
        private readonly NaServer _naServer;

        public NaServerAdapter(NaServer naServer)
        {
            _naServer = naServer;
        }

        public NaElement InvokeElem(NaElement element)
        {
            return _naServer.InvokeElem(element);
        }

        public string Vserver
        {
            get { return _naServer.Vserver; }
            set { _naServer.Vserver = value; }
        }
    }
}
