/*
 * Loads the SQL and SP brand configurations the way the programs do and checks that their texts,
 * features and tokens are filled and agree. A theory then inverts one byte in the middle of each
 * shipped brand file. It builds the generic loader for that brand's configuration type by
 * reflection and expects MalformedConfigException for the damaged copy. The unchanged file must
 * still load into that type.
 */
using System;
using System.IO;
using Valnenix.Config.ConfigLoader;
using Xunit;
using Sql = Valnenix.PowerControls.PCSQLBrandConfig;
using Sp = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.Infrastructure
{
    public class BrandConfigTests
    {
        [Fact]
        public void SqlBrandConfigurationLoadsFromShippedFile()
        {
            // The texts come from the shipped brand file, so these checks fail if it is missing or
            // holds empty values.
            var texts = Sql.BrandResourceWrapper.BrandSpecific.TextProvider.Texts;
            Assert.False(string.IsNullOrEmpty(texts.ProductName));
            Assert.False(string.IsNullOrEmpty(texts.TemporaryFilesDir));
            Assert.True(Uri.IsWellFormedUriString(texts.FeedbackUrlRoot, UriKind.Absolute));
            Assert.True(Uri.IsWellFormedUriString(texts.AboutBoxHyperlink, UriKind.Absolute));
            // The token and the text of the same name must give the same value.
            Assert.True(Sql.BrandResourceWrapper.BrandSpecific.TokenProvider.IsTokenValid("ProductName", false));
            Assert.Equal(texts.ProductName, Sql.BrandResourceWrapper.BrandSpecific.TokenProvider.GetTokenValue("ProductName"));
        }

        [Fact]
        public void SharePointBrandConfigurationLoadsFromShippedFile()
        {
            var texts = Sp.BrandResourceWrapper.BrandSpecific.TextProvider.Texts;
            var features = Sp.BrandResourceWrapper.BrandSpecific.FeatureProvider.Features;
            Assert.False(string.IsNullOrEmpty(texts.IDS_BRAND_APPLICATION_NAME));
            Assert.False(string.IsNullOrEmpty(texts.IDS_TOKEN_PRODUCT_PAGE_HELP_MENU_ITEM));
            Assert.True(Uri.IsWellFormedUriString(texts.IDS_BRAND_HYPER, UriKind.Absolute));
            // The command-line lines are appended with AppendFormat, so they hold no format items.
            Assert.DoesNotContain("{", texts.IDS_BRAND_RBS_CLI_SYNTAX + texts.IDS_BRAND_RBS_CLI_EXAMPLE);
            Assert.True(features.EnableHelpProductPage && features.EnableHelpVendorPage && features.SaveGuid);
            Assert.Equal(texts.IDS_BRAND_APPLICATION_NAME, Sp.BrandResourceWrapper.BrandSpecific.TokenProvider.GetTokenValue("IDS_BRAND_APPLICATION_NAME"));
        }

        [Theory]
        [InlineData("SQL.dat", "Valnenix.PowerControls.PCSQLBrandConfig.ConfigSchema.EncryptedBrandConfiguration.xsd", typeof(Sql.BrandConfiguration))]
        [InlineData("SP.dat", "Valnenix.Branding.PCSPBrandConfig.ConfigSchema.EncryptedBrandConfiguration.xsd", typeof(Sp.BrandConfiguration))]
        public void DamagedBrandFileIsRefused(string fileName, string schemaResource, Type configType)
        {
            string damaged = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The shipped file is read from the test output directory.
            byte[] bytes = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName));
            // XOR with 0xFF flips all eight bits; for a 10-byte file that is index 5. An empty
            // file would make index 0 out of range.
            bytes[bytes.Length / 2] ^= 0xFF;
            File.WriteAllBytes(damaged, bytes);
            try
            {
                var data = new BrandConfigLoaderData
                {
                    IsXmlSchemaEncrypted = true,
                    SchemaResourceName = schemaResource,
                    OutputFileName = damaged,
                    ConfigurationKey = "CONFIGURATION_KEY_PLACEHOLDER",
                    PrevConfigurationKey = null
                };
                // The loader is generic in the configuration type, so it is closed over the
                // theory's type at run time and its method found by name.
                object loader = Activator.CreateInstance(typeof(BrandConfigLoader<>).MakeGenericType(configType));
                var load = loader.GetType().GetMethod("DecryptAndLoadConfig");
                // MethodInfo.Invoke wraps the loader's exception, so the loader's own exception is
                // the InnerException.
                var error = Assert.Throws<System.Reflection.TargetInvocationException>(() => load.Invoke(loader, new object[] { data }));
                Assert.IsType<MalformedConfigException>(error.InnerException);

                // The shipped file itself loads through the same loader.
                data.OutputFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                // The same data object with the unchanged file loads, showing that the flipped
                // byte caused the refusal, not the settings.
                Assert.IsType(configType, load.Invoke(loader, new object[] { data }));
            }
            finally
            {
                // Runs whether or not the assertions pass, so no damaged copy is left in the
                // temporary folder.
                File.Delete(damaged);
            }
        }
    }
}
