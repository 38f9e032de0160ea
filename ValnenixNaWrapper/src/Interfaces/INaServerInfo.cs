/*
 * Queries a server for cluster mode, vserver selection and reachability.
 */
namespace Valnenix.NaWrapper.Interfaces
{
    public interface INaServerInfo
    {
        bool IsClustered(INaServer server);
        void SetVirtualServer(INaServer server, string vServerId);
        bool CheckServerAvailability(INaServer naServer);
    }
}
