/*
 * String-valued form of the pair, so callers need not give the type argument.
 */
namespace Valnenix.Config.ConfigTokens
{
    public class TokenNameValuePair : TokenNameValuePair<string>
    {
        public TokenNameValuePair(string tokenName, string tokenValue) 
            : base(tokenName, tokenValue) {}
    }
}
