namespace Valnenix.Config.ConfigLoader
{
    public class BrandConfigLoader<TConfigClass>
    {
        /// <summary>
        /// A new decryptor is built on each call, so only the settings object comes back. The
        /// preview flag and version header of this load are not returned.
        /// </summary>
        public TConfigClass DecryptAndLoadConfig(BrandConfigLoaderData brandConfigLoaderData)
        {
            // Since the xml schema is compiled and kept in the memory space of the config assembly, need to specify
            // if Xml schema is encrypted so additional decryption will be performed.
            var configDecryptor = new ConfigDecryptor<TConfigClass>(brandConfigLoaderData.SchemaResourceName, brandConfigLoaderData.IsXmlSchemaEncrypted);

            return configDecryptor.LoadEncryptedConfiguration(
                brandConfigLoaderData.OutputFileName,
                brandConfigLoaderData.ConfigurationKey,
                brandConfigLoaderData.PrevConfigurationKey);
        }
    }
}
