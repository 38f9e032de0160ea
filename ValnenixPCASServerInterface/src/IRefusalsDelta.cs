/*
 * Exposes a read-only change flag and message describing whether refusals changed.
 */
namespace Valnenix.PCAS.ServerInterface
{
    interface IRefusalsDelta
    {
            string Message { get; }
            bool HasChanged { get; }
    }
}
