namespace Valnenix.BrandConfig
{
    /// <summary>
    /// Passed to the loader as the key for decrypting the configuration file.
    /// </summary>
    internal class BrandConfigConstants
    {
        /// <summary>
        /// Key used to decrypt the brand configuration file.
        /// </summary>
        public const string ConfigurationKey = "<configuration-key>";
    }
}
