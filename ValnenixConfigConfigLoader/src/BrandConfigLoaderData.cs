/*
 * Holds the inputs BrandConfigLoader hands to ConfigDecryptor, with every string empty and the
 * schema unencrypted by default; an empty schema name skips validation and an empty
 * PrevConfigurationKey skips the fallback.
 */
namespace Valnenix.Config.ConfigLoader
{
    public class BrandConfigLoaderData
    {
        public bool IsXmlSchemaEncrypted { get; set; }
        public string SchemaResourceName { get; set; }
        public string OutputFileName { get; set; }
        public string ConfigurationKey { get; set; }
        public string PrevConfigurationKey { get; set; }

        public BrandConfigLoaderData()
        {
            IsXmlSchemaEncrypted = false;
            SchemaResourceName = string.Empty;
            OutputFileName = string.Empty;
            ConfigurationKey = string.Empty;
            PrevConfigurationKey = string.Empty;
        }
    }
}
