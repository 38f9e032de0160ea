/*
 * Returns the symbols found in a symbolized string, as a list of names.
 */
using System.Collections.Generic;

namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public interface ISymbolExtractor
    {
        List<string> ExtractSymbols(string symbolizedString);
    }
}
