/*
 * Replaces each %NAME% token (letters, digits or underscores between percent signs) with the brand
 * text of that name, leaving a token unchanged when its text is missing or empty. The brand texts
 * are read into a static dictionary on the first call that needs them and reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Valnenix.BrandConfig.BrandResourceWrapper;
using Valnenix.Config.ConfigTokens;

namespace Valnenix.AdminServer.Common.Tokeniser
{
    /// <summary>
    /// Fills the %NAME% parts of a tokenised string with the brand texts of those names (CLM.dat).
    /// A name the brand has no text for stays as written.
    /// </summary>
    public static class Expander
    {
        private static Dictionary<string, string> brandTokens;

        public static string ExpandTokenisedString(string tokenisedString)
        {
            // Null, empty and '%'-free strings return as given, so they never load the brand
            // texts.
            if (string.IsNullOrEmpty(tokenisedString) || tokenisedString.IndexOf('%') < 0)
            {
                return tokenisedString;
            }

            var tokens = BrandTokens;
            return Regex.Replace(tokenisedString, "%([A-Za-z0-9_]+)%", match =>
            {
                string value;
                // Empty text counts as missing, so "%Name%" stays in place rather than
                // disappearing.
                return tokens.TryGetValue(match.Groups[1].Value, out value) && !string.IsNullOrEmpty(value) ? value : match.Value;
            });
        }

        private static Dictionary<string, string> BrandTokens
        {
            get
            {
                if (brandTokens == null)
                {
                    var tokens = new Dictionary<string, string>();
                    foreach (var pair in new Tokens<object>(BrandSpecific.Texts).GetTokens())
                    {
                        // Indexer assignment keeps the last value for a repeated name instead of
                        // throwing.
                        tokens[pair.TokenName] = pair.TokenValue;
                    }
                    brandTokens = tokens;
                }
                return brandTokens;
            }
        }
    }
}
