namespace Valnenix.PowerControls.PCSQLBrandConfig
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Config.ConfigLoader;
    using Config.ConfigLoader.Types;
    using Config.ConfigTokens;
    using Valnenix.Diagnostics;

    /// <summary>
    /// Interface to the resource elements of the brand the SQL program runs under.
    /// </summary>
    public static class BrandResourceWrapper
    {
        /// <summary>
        /// Brand Specific class: texts and tokens of the brand configuration file, loaded on
        /// first use.
        /// </summary>
        public static class BrandSpecific
        {
            #region Private Constants

            /// <summary>
            /// Indicate whether the config schema is encrypted or not
            /// </summary>
            private const bool IsBrandConfigSchemaEncrypted = true;

            /// <summary>
            /// The configuration schema resource name
            /// </summary>
            private const string BrandConfigSchemaResourceName = "Valnenix.PowerControls.PCSQLBrandConfig.ConfigSchema.EncryptedBrandConfiguration.xsd";

            /// <summary>
            /// The brand configuration file name
            /// </summary>
            private const string BrandConfigFileName = "SQL.dat";

            /// <summary>
            /// The configuration key
            /// </summary>
            private const string ConfigurationKey = "CONFIGURATION_KEY_PLACEHOLDER";

            #endregion Private Constants

            #region Private Data

            /// <summary>
            /// Branding configuration settings
            /// </summary>
            private static BrandConfiguration brandConfiguration;

            /// <summary>
            /// Instance of dictionary of token value pair.
            /// </summary>
            private static IDictionary<string, string> tokenNameValuePairs;

            private static readonly BrandTokenProvider tokenProvider = new BrandTokenProvider();

            #endregion Private Data

            #region Public Properties

            /// <summary>
            /// Gets the brand's texts.
            /// </summary>
            public static BrandTextProvider TextProvider { get { return new BrandTextProvider(BrandConfigurationResource.Texts); } }

            /// <summary>
            /// Gets the brand's tokens (the texts by name), for StringExpander.Init. The file is
            /// read when the first token is asked for.
            /// </summary>
            public static ITokenProvider TokenProvider { get { return tokenProvider; } }

            #endregion

            #region Private Properties

            private static BrandConfiguration BrandConfigurationResource
            {
                get { return InitializeBrandConfiguration(); }
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Loads the brand configuration once. A failed load leaves the cache empty, so the
            /// next access tries again.
            /// </summary>
            private static BrandConfiguration InitializeBrandConfiguration()
            {
                if (brandConfiguration == null)
                {
                    BrandConfiguration settings = DecryptAndLoadBrandConfiguration();
                    if (settings == null)
                    {
                        throw new ApplicationException("Unable to read PCSQL settings.");
                    }
                    brandConfiguration = settings;
                }
                return brandConfiguration;
            }

            /// <summary>
            /// Decrypts the brand configuration file beside the program and checks it against
            /// the schema resource.
            /// </summary>
            private static BrandConfiguration DecryptAndLoadBrandConfiguration()
            {
                string outputFileNameWithPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BrandConfigFileName);
                BrandConfigLoaderData brandConfigLoaderData = new BrandConfigLoaderData()
                {
                    IsXmlSchemaEncrypted = IsBrandConfigSchemaEncrypted,
                    SchemaResourceName = BrandConfigSchemaResourceName,
                    OutputFileName = outputFileNameWithPath,
                    ConfigurationKey = ConfigurationKey,
                    PrevConfigurationKey = null
                };
                return new BrandConfigLoader<BrandConfiguration>().DecryptAndLoadConfig(brandConfigLoaderData);
            }

            private static IDictionary<string, string> Tokens
            {
                get
                {
                    if (tokenNameValuePairs == null)
                    {
                        tokenNameValuePairs =
                            (new Tokens<BrandConfigurationTexts, string>(BrandConfigurationResource.Texts)).GetTokens().ToDictionary(k => k.TokenName, v => v.TokenValue);
                    }
                    return tokenNameValuePairs;
                }
            }

            #endregion Private Methods

            /// <summary>
            /// The brand's texts as one object.
            /// </summary>
            public class BrandTextProvider
            {
                internal BrandTextProvider(BrandConfigurationTexts texts)
                {
                    Texts = texts;
                }

                public BrandConfigurationTexts Texts { get; private set; }
            }

            /// <summary>
            /// The brand's texts as tokens.
            /// </summary>
            private class BrandTokenProvider : ITokenProvider
            {
                public bool IsTokenValid(string tokenName, bool logInvalidToken)
                {
                    bool isBrandTokenValid = false;
                    try
                    {
                        isBrandTokenValid = Tokens.ContainsKey(tokenName);
                        if (!isBrandTokenValid && logInvalidToken)
                        {
                            Logger.Write(string.Format("BrandSpecific::IsTokenValid: Unable to find token: {0}", tokenName));
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(string.Format("BrandSpecific::IsTokenValid: {0}", exception.Message), System.Diagnostics.TraceLevel.Error);
                    }
                    return isBrandTokenValid;
                }

                public string GetTokenValue(string tokenName)
                {
                    return Tokens[tokenName];
                }
            }
        }
    }
}
