using System.Text.RegularExpressions;

namespace Valnenix.Config.ConfigLoader.Types
{
    /// <summary>
    /// Replaces the tokens in a string with the values of the brand's token provider. A token is a
    /// name of letters, digits and underscores between two percent signs, for example
    /// "%ProductName%". A name the provider does not know is left in the string as written, and the
    /// provider logs it.
    /// </summary>
    public static class StringExpander
    {
        private static readonly Regex TokenPattern = new Regex("%([A-Za-z0-9_]+)%", RegexOptions.Compiled);

        private static ITokenProvider tokenProvider;

        /// <summary>
        /// Sets the provider whose values are used from now on. Called once at program start.
        /// </summary>
        public static void Init(ITokenProvider provider)
        {
            tokenProvider = provider;
        }

        /// <summary>
        /// Returns the string with each known token replaced by its value. Values are inserted as
        /// they are, without a second pass over them. A null string gives null.
        /// </summary>
        public static string ExpandTokenisedString(this string tokenisedString)
        {
            if (tokenisedString == null)
            {
                return null;
            }
            ITokenProvider provider = tokenProvider;
            return TokenPattern.Replace(tokenisedString, match =>
            {
                string tokenName = match.Groups[1].Value;
                return provider.IsTokenValid(tokenName, true) ? provider.GetTokenValue(tokenName) : match.Value;
            });
        }
    }
}
