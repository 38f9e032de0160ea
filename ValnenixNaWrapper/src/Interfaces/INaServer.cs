/*
 * Minimal server abstraction: invoke an API element and get or set the vserver.
 */
using NetApp.Manage;

namespace Valnenix.NaWrapper.Interfaces
{
    public interface INaServer
    {
        NaElement InvokeElem(NaElement element);
        string Vserver { get; set; }
    }
}
