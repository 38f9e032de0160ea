namespace Valnenix.Config.ConfigLoader.Types
{
    /// <summary>
    /// Gives the brand's token values by name. A brand configuration implements it over its texts,
    /// so that StringExpander can replace the tokens in a string without knowing the brand.
    /// </summary>
    public interface ITokenProvider
    {
        /// <summary>
        /// Whether a token of this name exists in the brand's values. A missing name is written to
        /// the log when logInvalidToken is set.
        /// </summary>
        bool IsTokenValid(string tokenName, bool logInvalidToken);

        /// <summary>
        /// The value of the token. An unknown name throws KeyNotFoundException.
        /// </summary>
        string GetTokenValue(string tokenName);
    }
}
