/*
 * Declares one method that returns a ClientIdentifier; the interface carries the HandleException
 * aspect attribute.
 */
using Valnenix.CLM.CLS;
using Valnenix.Diagnostics.AOP.Aspects;

namespace Valnenix.PowerControls.Sql
{
    [HandleException]
    public interface IClientIdProvider
    {
        ClientIdentifier GetClientId();
    }
}
