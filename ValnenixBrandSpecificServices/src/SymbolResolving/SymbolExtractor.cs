/*
 * Finds every {NAME} placeholder in a string and checks that each name parses as a Symbol value.
 * For a name that does not, it logs and rethrows the ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Valnenix.Diagnostics;

namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public class SymbolExtractor : ISymbolExtractor
    {
        /// <summary>
        /// The lazy match takes the shortest text up to the next closing brace, and "." stops at
        /// line breaks. "{FILER_IP}:{LOCAL_IP}" gives FILER_IP and LOCAL_IP, and duplicates are
        /// kept.
        /// </summary>
        private const string SymbolPattern = "{(.*?)}";

        public List<string> ExtractSymbols(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return new List<string>();
            }
            var symbols = Regex.Matches(input, SymbolPattern)
                .Cast<Match>()
                .Select(match => match.Groups[1].Value)
                .ToList();
            VerifySymbols(symbols);
            return symbols;
        }

        private void VerifySymbols(IEnumerable<string> symbols)
        {
            try
            {
                foreach (var symbol in symbols)
                {
                    // Enum.Parse is case-sensitive here and also accepts numeric text, so
                    // "{filer_ip}" and "{}" throw while "{0}" passes.
                    Enum.Parse(typeof(Symbol), symbol);
                }
            }
            catch (ArgumentException exception)
            {
                Logger.Write(exception.Message, System.Diagnostics.TraceLevel.Error);
                throw;
            }
        }

    }
}
