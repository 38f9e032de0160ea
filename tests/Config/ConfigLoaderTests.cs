/*
 * Exercises the generic loader and decryptor against the PCEX configuration schema. Each test
 * writes an encrypted file to a temp path, which Dispose deletes, and then loads it with a given
 * key seed. Corrupted bytes and schema violations both surface as MalformedConfigException. A
 * wrong key surfaces as CryptographicException unless the previous key given to the decryptor
 * fits. The tests share the ConfigLoader collection with the brand tests, so they never run at the
 * same time.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Valnenix.Config.ConfigLoader;
using Xunit;

namespace Valnenix.Tests.Config
{
    // Inside the namespace so that 001's classes win over 006's same-named global ones.
    using Valnenix.Branding.PCEXBrandConfig;

    [Collection("ConfigLoader")]
    public class ConfigLoaderTests : IDisposable
    {
        private const string SchemaResource = "Valnenix.Branding.PCEXBrandConfig.ConfigSchema.EncryptedBrandConfiguration.xsd";
        /// <summary>
        /// GetTempFileName creates an empty file for each test instance, and each test overwrites
        /// it before loading.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        /// <summary>
        /// Loads with schema checking on. keySeed is passed as the current key and previewKeySeed
        /// as the previous key.
        /// </summary>
        private BrandConfiguration Load(string keySeed, string previewKeySeed = "")
        {
            return new BrandConfigLoader<BrandConfiguration>().DecryptAndLoadConfig(new BrandConfigLoaderData
            {
                IsXmlSchemaEncrypted = true,
                SchemaResourceName = SchemaResource,
                OutputFileName = _file,
                ConfigurationKey = keySeed,
                PrevConfigurationKey = previewKeySeed
            });
        }

        private static BrandConfiguration Settings()
        {
            return new BrandConfiguration { Texts = new BrandConfigurationTexts { IDS_BRAND_ABOUT = "About" } };
        }

        [Fact]
        public void CorruptFileOrSchemaViolationGivesMalformedConfigException()
        {
            byte[] data = BrandConfigTests.EncryptedXml(Settings(), BrandConfigTests.ExKeySeed);
            // XOR with 0xFF flips all eight bits of the middle byte; for example, 0x3C becomes
            // 0xC3. This damages the encrypted payload, so decrypting or parsing must fail.
            data[data.Length / 2] ^= 0xFF;
            File.WriteAllBytes(_file, data);
            Assert.Throws<MalformedConfigException>(() => Load(BrandConfigTests.ExKeySeed));

            // Well-formed and decryptable, but NumericParameters lacks the numbers the schema requires.
            string xml = "<BrandConfiguration xmlns=\"urn:pcExBrandConfig\"><NumericParameters /></BrandConfiguration>";
            File.WriteAllBytes(_file, Valnenix.Config.ConfigEncrypt.Program.Encrypt(Encoding.UTF8.GetBytes(xml), BrandConfigTests.ExKeySeed, "1.0"));
            Assert.Throws<MalformedConfigException>(() => Load(BrandConfigTests.ExKeySeed));
        }

        [Fact]
        public void WrongKeyFailsUnlessThePreviewKeyFits()
        {
            File.WriteAllBytes(_file, BrandConfigTests.EncryptedXml(Settings(), BrandConfigTests.ExKeySeed));
            // With no matching previous key, the loader rejects a file encrypted under a different
            // seed.
            Assert.Throws<CryptographicException>(() => Load("another key"));

            var decryptor = new ConfigDecryptor<BrandConfiguration>(SchemaResource, true);
            // The first key does not fit, so the decryptor falls back to the second. It then flags
            // the result as a preview configuration and exposes the version header that Encrypt
            // wrote.
            var settings = decryptor.LoadEncryptedConfiguration(_file, "another key", BrandConfigTests.ExKeySeed);
            Assert.Equal("About", settings.Texts.IDS_BRAND_ABOUT);
            Assert.True(decryptor.IsPreviewConfiguration);
            Assert.Equal("1.0", decryptor.VersionHeader);
        }
    }
}
