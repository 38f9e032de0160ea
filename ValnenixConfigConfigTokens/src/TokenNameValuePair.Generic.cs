/*
 * Holds one token as an immutable name/value pair with value equality. Names compare by ordinal
 * string equality, values through IEquatable, and a null on either side is handled explicitly. The
 * hash is built from the same two fields, so equal pairs hash alike and can be used as keys in
 * hash-based collections.
 */
using System;

namespace Valnenix.Config.ConfigTokens
{
    public class TokenNameValuePair<TTokenValue> : IEquatable<TokenNameValuePair<TTokenValue>> 
        where TTokenValue : IEquatable<TTokenValue>
    {
        private readonly string tokenName;
        private readonly TTokenValue tokenValue;

        public TokenNameValuePair(string tokenName, TTokenValue tokenValue)
        {
            this.tokenName = tokenName;
            this.tokenValue = tokenValue;
        }

        public string TokenName
        {
            get {return tokenName; }
        }

        public TTokenValue TokenValue
        {
            get { return tokenValue; }
        }

        /// <summary>
        /// A null name or value counts as zero; e.g. a name hash of 1 and a value hash of 5 give
        /// (1*397)^5 = 392.
        /// </summary>
        public override int GetHashCode()
        {
            int nameHash = tokenName == null ? 0 : tokenName.GetHashCode();
            int valueHash = tokenValue == null ? 0 : tokenValue.GetHashCode();
            return (nameHash * 397) ^ valueHash;
        }

        public override bool Equals(object other)
        {
            return Equals(other as TokenNameValuePair<TTokenValue>);
        }

        public bool Equals(TokenNameValuePair<TTokenValue> other)
        {
            // A null argument is never equal, and comparing a pair with itself returns true before
            // any field is checked.
            return other != null && (ReferenceEquals(this, other) 
                || (string.Equals(tokenName, other.tokenName) 
                    && (tokenValue == null ? other.tokenValue == null : tokenValue.Equals(other.tokenValue))));
        }
    }
}
