/*
 * String-valued token reader. Its GetTokens hides the base method and copies each pair into the
 * non-generic TokenNameValuePair.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valnenix.Config.ConfigTokens
{
    public class Tokens<TTokenClass> : Tokens<TTokenClass, string>
    {
        public Tokens(TTokenClass classWithTokens) 
            : base(classWithTokens) {}

        /// <summary>
        /// A call through a base-typed reference still runs the base method and returns generic
        /// pairs.
        /// </summary>
        public new IList<TokenNameValuePair> GetTokens()
        {
            return base.GetTokens().ToList().ConvertAll(x=> new TokenNameValuePair(x.TokenName, x.TokenValue));
        }
    }
}
