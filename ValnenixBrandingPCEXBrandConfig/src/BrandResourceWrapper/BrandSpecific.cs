namespace Valnenix.Branding.PCEXBrandConfig.BrandResourceWrapper
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Config.ConfigLoader;
    using Config.ConfigTokens;
    using Valnenix.Diagnostics;

    /// <summary>
    /// Brand Specific class providing an interface to the resource
    /// elements provided by the host application.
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
        private const string BrandConfigSchemaResourceName = "Valnenix.Branding.PCEXBrandConfig.ConfigSchema.EncryptedBrandConfiguration.xsd";

        /// <summary>
        /// The brand configuration file name
        /// </summary>
        private const string BrandConfigFileName = "EX.dat";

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

        /// <summary>
        /// Instance of dictionary of feature value pair
        /// </summary>
        private static IDictionary<string, bool> featureNameValuePairs;

        /// <summary>
        /// Instance of dictionary of numbers value pair
        /// </summary>
        private static IDictionary<string, double> numberNameValuePairs;

        #endregion Private Data

        #region Public Properties

        /// <summary>
        /// Gets the brand configuration individual settings.
        /// </summary>
        public static BrandConfigurationTexts Texts { get { return BrandConfigurationResource.Texts; } }

        /// <summary>
        /// Gets the brand configuration boolean settings.
        /// </summary>
        public static BrandConfigurationFeatures Features { get { return BrandConfigurationResource.Features; } }

        /// <summary>
        /// Gets the numeric parameter settings of the brand configuration.
        /// </summary>
        public static BrandConfigurationNumericParameters NumericParameters { get { return BrandConfigurationResource.NumericParameters; } }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the brand config resource texts settings.
        /// </summary>
        private static BrandConfiguration BrandConfigurationResource
        {
            get
            {
                // Every access goes through InitializeBrandConfiguration, so the first read of any
                // public property triggers the file load.
                return InitializeBrandConfiguration();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the brand configuration.
        /// </summary>
        /// <returns>The Brand configuration</returns>
        private static BrandConfiguration InitializeBrandConfiguration()
        {
            // The cache is assigned only after loading and validation succeed. A failed load
            // leaves it null, so the next access retries the whole decrypt and load. Without a
            // lock, concurrent first calls may each load the file, and the last assignment wins.
            if (brandConfiguration == null)
            {
                BrandConfiguration settings = null;
                // Settings are filled through the ref parameter; the return value of the call is
                // ignored.
                DecryptAndLoadBrandConfiguration(ref settings);
                ValidateBrandConfiguration(settings);
                brandConfiguration = settings;
            }
            return brandConfiguration;
        }

        /// <summary>
        /// Decrypts the load brand configuration.
        /// </summary>
        /// <param name="settings">branding configuration settings</param>
        /// <returns>updated branding configuration settings</returns>
        private static BrandConfiguration DecryptAndLoadBrandConfiguration(ref BrandConfiguration settings)
        {
            // The file is looked up beside the application base directory, not the current working
            // directory, so the result does not depend on where the process was started from.
            string outputFileNameWithPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BrandConfigFileName);
            BrandConfigLoaderData brandConfigLoaderData = new BrandConfigLoaderData()
            {
                IsXmlSchemaEncrypted = IsBrandConfigSchemaEncrypted,
                SchemaResourceName = BrandConfigSchemaResourceName,
                OutputFileName = outputFileNameWithPath,
                ConfigurationKey = ConfigurationKey,
                PrevConfigurationKey = null
            };
            BrandConfigLoader<BrandConfiguration> brandConfigLoader = new BrandConfigLoader<BrandConfiguration>();
            // The loader decrypts the output file using the key and validates it against the
            // schema resource named above. PrevConfigurationKey is left null, so only the current
            // key is offered.
            settings = brandConfigLoader.DecryptAndLoadConfig(brandConfigLoaderData);
            return settings;
        }

        /// <summary>
        /// Validates the brand configuration settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        private static void ValidateBrandConfiguration(BrandConfiguration settings)
        {
            // A null result from the loader is turned into an ApplicationException here. Every
            // public property and lookup method propagates it, except IsBrandTokenValid, which
            // logs it.
            if (settings == null)
            {
                throw new ApplicationException("Unable to read PCEX settings.");
            }
        }

        /// <summary>
        /// Creates the collection of tokens from the resource object.
        /// </summary>
        /// <param name="texts">The texts</param>
        private static void CreateCollectionOfTokens(BrandConfigurationTexts texts)
        {
            if (tokenNameValuePairs == null)
            {
                // Built once from the first Texts passed in and never rebuilt, so later changes to
                // the settings are not seen here. ToDictionary throws on a duplicate token name or
                // a null key.
                tokenNameValuePairs =
                    (new Tokens<BrandConfigurationTexts, string>(texts)).GetTokens().ToDictionary<TokenNameValuePair<string>, string, string>(k => k.TokenName, v => v.TokenValue);
            }
        }

        /// <summary>
        /// Creates the collection of Features from the resource object
        /// </summary>
        /// <param name="features">The features</param>
        private static void CreateCollectionOfFeatures(BrandConfigurationFeatures features)
        {
            if (featureNameValuePairs == null)
            {
                // Feature values are captured once from the first Features instance, like the
                // token table.
                featureNameValuePairs =
                    (new Tokens<BrandConfigurationFeatures, bool>(features)).GetTokens().ToDictionary<TokenNameValuePair<bool>, string, bool>(k => k.TokenName, v => v.TokenValue);
            }
        }

        /// <summary>
        /// Creates the collection of Numbers from the resource object.
        /// </summary>
        /// <param name="numbers">The Numbers</param>
        private static void CreateCollectionOfNumbers(BrandConfigurationNumericParameters numbers)
        {
            if (numberNameValuePairs == null)
            {
                // Numeric values are cached on first use, like the token and feature tables.
                numberNameValuePairs =
                    (new Tokens<BrandConfigurationNumericParameters, double>(numbers)).GetTokens().ToDictionary<TokenNameValuePair<double>, string, double>(k => k.TokenName, v => v.TokenValue);
            }
        }

        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Check whether the brand token name is exist or not within the brand resources.
        /// </summary>
        /// <param name="tokenName">The brand token name</param>
        /// <param name="logInvalidToken">if set to log invalid token.</param>
        /// <returns>Indicates whether the token is available or not</returns>
        public static bool IsBrandTokenValid(string tokenName, bool logInvalidToken)
        {
            bool isBrandTokenValid = false;
            try
            {
                // Reading Texts can throw if the settings cannot be loaded. The catch below turns
                // that into a logged error and a false result instead of an exception.
                CreateCollectionOfTokens(Texts);
                // ContainsKey throws on a null tokenName. That case is also caught below and
                // reported as false.
                isBrandTokenValid = tokenNameValuePairs.ContainsKey(tokenName);

                if (!isBrandTokenValid && logInvalidToken)
                {
                    // Logging of a missing name is optional, so callers that probe names on
                    // purpose can stay quiet.
                    Logger.Write(string.Format("BrandSpecific::IsBrandTokenValid: Unable to find token: {0}", tokenName));
                }
            }
            catch (Exception exception)
            {
                Logger.Write(string.Format("BrandSpecific::IsBrandTokenValid: {0}", exception.Message), System.Diagnostics.TraceLevel.Error);
            }
            // False means either that the name is absent or that the settings could not be read.
            // Callers cannot tell these apart.
            return isBrandTokenValid;
        }

        /// <summary>
        /// Gets the brand token value.
        /// </summary>
        /// <param name="tokenName">The brand token name</param>
        /// <returns>The brand token value</returns>
        /// <exception cref="ApplicationException">The brand settings could not be read.</exception>
        public static string GetBrandTokenValue(string tokenName)
        {
            CreateCollectionOfTokens(Texts);
            // An unknown name throws KeyNotFoundException rather than returning null. Call
            // IsBrandTokenValid first when the name may be absent.
            return tokenNameValuePairs[tokenName];
        }

        /// <summary>
        /// Gets the brand feature value.
        /// </summary>
        /// <param name="featureName">The name of the feature.</param>
        /// <returns>The brand feature value</returns>
        /// <exception cref="ApplicationException">ApplicationException</exception>
        public static bool GetBrandFeatureValue(string featureName)
        {
            CreateCollectionOfFeatures(Features);
            // An unknown feature name throws KeyNotFoundException, and a null name throws
            // ArgumentNullException.
            return featureNameValuePairs[featureName];
        }

        /// <summary>
        /// Gets the brand numeric parameter value.
        /// </summary>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>the brand numeric parameter value</returns>
        public static double GetBrandNumericParameterValue(string valueName)
        {
            CreateCollectionOfNumbers(NumericParameters);
            // An unknown name throws KeyNotFoundException; no default value such as zero is
            // returned.
            return numberNameValuePairs[valueName];
        }

        #endregion Public Methods
    }
    
}
