namespace Valnenix.BrandConfig.BrandResourceWrapper
{
    using Valnenix.Config.ConfigLoader;

    using System;
    using System.IO;

    /// <summary>
    /// Wrapper class to hold the brand specific contants which is loaded from the Encrypted resource.
    /// </summary>
    public static class BrandSpecific
    {
        /// <summary>
        /// Flag for Xml Schema File
        /// </summary>
        private const bool IsBrandConfigSchemaEncrypted = true;

        /// <summary>
        /// Name of the schmea resource to be read from.
        /// </summary>
        private const string BrandConfigSchemaResourceName = "Valnenix.BrandConfig.ConfigSchema.EncryptedBrandConfigSchema.xsd"; 

        /// <summary>
        /// Name of CLM-Brand Configuration file
        /// </summary>
        private const string BrandConfigFileName = "CLM.dat";

        /// <summary>
        /// BrandConfig variable to hold the Brand Configuration fields
        /// </summary>
        private static BrandConfiguration _brandConfiguration;

        /// <summary>
        /// This is to get the Brand Specific Agents from the configuration file.
        /// </summary>
        public static BrandConfigurationAgents Agents
        {
            // Any property read here may trigger the first load and can throw
            // ApplicationException.
            get
            {
                return BrandConfigurationResource.Agents;
            }
        }

        /// <summary>
        /// This is to get the Brand Specific OemLicense check from the configuration file.
        /// </summary>
        public static string OemLicenseCheckToApply
        {
            get
            {
                return BrandConfigurationResource.OEMLicenseCheckToApply;
            }
        }

        /// <summary>
        /// This is to get the Brand Specific Oem Logger Type from the configuration file.
        /// </summary>
        public static string OEMLoggerType
        {
            get
            {
                return BrandConfigurationResource.OEMLoggerType;
            }
        }

        /// <summary>
        /// This is to get the Brand Specific registry information for the OEM check from the configuration file.
        /// </summary>
        public static RegistryInfoForProduct[] RegistryInfoForProduct
        {
            get
            {
                // Returns the cached array itself, so changes made by a caller are seen by every
                // later reader.
                return BrandConfigurationResource.OemCheckViaDllSpecifiedInRegistry;
            }
        }

        /// <summary>
        /// This is to get the Brand Specific Text elements from the configuration file.
        /// </summary>
        public static BrandConfigurationTexts Texts
        {
            get
            {
                return BrandConfigurationResource.Texts;
            }
        }

        /// <summary>
        /// This is to get the Brand Specific Features from the configuration file.
        /// </summary>
        public static BrandConfigurationFeatures Features
        {
            get
            {
                return BrandConfigurationResource.Features;
            }
        }

        /// <summary>
        /// Gets Brand Configuration
        /// </summary>
        private static BrandConfiguration BrandConfigurationResource
        {
            get 
            {
                // The load runs only on first access. There is no lock, so concurrent first calls
                // may each load the file. The last assignment wins.
                if (_brandConfiguration == null)
                {
                    BrandConfiguration settings = null;

                    // The result arrives through the ref argument; the return value is not used
                    // here.
                    DecryptAndLoadBrandConfiguration(ref settings);

                    // Validation runs before caching, so a failed read is never stored and the
                    // next access retries the load.
                    ValidateBrandConfiguration(settings);

                    _brandConfiguration = settings;
                    
                }

                return _brandConfiguration;
            }
        }

      
        /// <summary>
        /// This is to get the Brand Configuration settings.
        /// </summary>
        /// <returns> Brand Configuration settings from the configuration file.</returns>
        private static BrandConfiguration DecryptAndLoadBrandConfiguration(ref BrandConfiguration settings)
        {
            // The path is built from the application base directory, not the current working
            // directory. The file must sit beside the executable even when the process starts
            // elsewhere.
            string outputFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BrandConfigFileName);

            BrandConfigLoaderData brandConfigData = new BrandConfigLoaderData() 
            { 
                IsXmlSchemaEncrypted = IsBrandConfigSchemaEncrypted, 
                SchemaResourceName = BrandConfigSchemaResourceName, 
                OutputFileName = outputFile,
                ConfigurationKey = BrandConfigConstants.ConfigurationKey,
                PrevConfigurationKey = string.Empty
            };            

            BrandConfigLoader<BrandConfiguration> brandConfigLoader = new BrandConfigLoader<BrandConfiguration>();

            // The loader returns null when it cannot produce settings, which
            // ValidateBrandConfiguration turns into an exception.
            settings = brandConfigLoader.DecryptAndLoadConfig(brandConfigData);

            return settings;
        }

        /// <summary>
        /// Checks if the given object is null.
        /// </summary>
        /// <param name="settings">The settings to be verified.</param>
        private static void ValidateBrandConfiguration(BrandConfiguration settings)
        {
            if (settings == null)
            {
                // This exception propagates out of every public property getter on the first
                // failed access.
                throw new ApplicationException("Unable to read CLM settings.");
            }
            
        }        
    }
}
