/*
 * Produces the current value of one named symbol; implementations are registered per Symbol name.
 */
namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public interface ISymbolResolver
    {
        string Resolve();

        string SymbolName { get; }
    }
}
