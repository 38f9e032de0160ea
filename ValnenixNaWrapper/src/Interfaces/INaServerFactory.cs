/*
 * Builds an INaServer from an address and admin credentials.
 */
namespace Valnenix.NaWrapper.Interfaces
{
    public interface INaServerFactory
    {
        INaServer CreateServer(string serverAddress, string username, string password);
    }
}
