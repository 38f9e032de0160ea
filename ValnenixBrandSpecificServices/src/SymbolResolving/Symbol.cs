/*
 * Symbols that resolvers supply; their names key the resolver registrations and match the message
 * placeholders.
 */
namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public enum Symbol
    {
        SYSTEM_VERSION = 0,
        LOCAL_IP,
        FILER_IP,
        FILER_HOSTNAME
    }
}
