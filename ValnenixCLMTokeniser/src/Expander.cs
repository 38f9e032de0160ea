using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Valnenix.BrandConfig.BrandResourceWrapper;
using Valnenix.Config.ConfigTokens;
using Valnenix.Diagnostics;

namespace Valnenix.CLM.Tokeniser
{
    /// <summary>
    /// Expands the tokens in the licensing module's strings with the brand's texts. A token is the
    /// name of a text of the CLM brand configuration between two percent signs, for example
    /// "%IDS_TOKEN_PC_PRODUCT_NAME%". Init reads the brand texts; a token that is not among them,
    /// or whose text is not set, is left in the string as written and logged.
    /// </summary>
    public static class Expander
    {
        private static readonly Regex TokenPattern = new Regex("%([A-Za-z0-9_]+)%", RegexOptions.Compiled);

        private static Dictionary<string, string> tokens = new Dictionary<string, string>();

        /// <summary>
        /// (Re)reads the token values from the CLM brand configuration (CLM.dat).
        /// </summary>
        public static void Init()
        {
            var newTokens = new Dictionary<string, string>();
            foreach (TokenNameValuePair pair in new Tokens<BrandConfigurationTexts>(BrandSpecific.Texts).GetTokens())
            {
                if (pair.TokenValue != null)
                {
                    newTokens[pair.TokenName] = pair.TokenValue;
                }
            }
            tokens = newTokens;
        }

        /// <summary>
        /// Returns the string with each known token replaced by its value; values are inserted as
        /// they are. A null string gives null.
        /// </summary>
        public static string ExpandTokenisedString(string tokenisedString)
        {
            if (tokenisedString == null)
            {
                return null;
            }
            Dictionary<string, string> current = tokens;
            return TokenPattern.Replace(tokenisedString, match =>
            {
                string value;
                if (current.TryGetValue(match.Groups[1].Value, out value))
                {
                    return value;
                }
                Logger.Write(string.Format("Expander: unknown token '{0}'", match.Value), TraceLevel.Warning);
                return match.Value;
            });
        }

        /// <summary>
        /// Turns the line breaks written in a text ("\n" as two characters, or CR LF) into single
        /// line feeds.
        /// </summary>
        public static string ConvertToLf(string text)
        {
            if (text == null)
            {
                return null;
            }
            return text.Replace("\r\n", "\n").Replace("\\n", "\n");
        }
    }
}
