/*
 * Checks that both brand configurations load through their static wrappers. The first test
 * serializes a configuration object, encrypts it with the test key seed into EX.dat next to the
 * test binaries, reads values through the wrapper's typed and by-name accessors, and then deletes
 * the file. The second test reads the CLM configuration from the data file shipped with the build.
 * EncryptedXml is shared with the loader tests so that they can produce valid encrypted input.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Xunit;
using ExBrand = Valnenix.Branding.PCEXBrandConfig.BrandResourceWrapper.BrandSpecific;
using ClmBrand = Valnenix.BrandConfig.BrandResourceWrapper.BrandSpecific;

namespace Valnenix.Tests.Config
{
    // Inside the namespace so that 001's classes win over 006's same-named global ones.
    using Valnenix.Branding.PCEXBrandConfig;

    // One collection: 008 keeps its validation messages in a static list, so loads must not run in parallel.
    [Collection("ConfigLoader")]
    public class BrandConfigTests
    {
        // The key seed exactly as 001's BrandSpecific.cs holds it.
        internal const string ExKeySeed = "CONFIGURATION_KEY_PLACEHOLDER";

        /// <summary>
        /// Serializes settings with XmlSerializer for their runtime type, then encrypts the bytes
        /// with the given seed and the version header 1.0. Callers use the result to build files
        /// that the loaders accept, or that they reject once the bytes are corrupted.
        /// </summary>
        internal static byte[] EncryptedXml(object settings, string keySeed)
        {
            using (var xml = new MemoryStream())
            {
                new XmlSerializer(settings.GetType()).Serialize(xml, settings);
                return Valnenix.Config.ConfigEncrypt.Program.Encrypt(xml.ToArray(), keySeed, "1.0");
            }
        }

        [Fact]
        public void PcexBrandConfigurationLoadsTextsFeaturesAndNumbersFromExDat()
        {
            var settings = new BrandConfiguration
            {
                Texts = new BrandConfigurationTexts { IDS_TOKEN_COMPANY_NAME = "Valnenix" },
                Features = new BrandConfigurationFeatures { EnableHelpProductPage = true },
                NumericParameters = new BrandConfigurationNumericParameters
                {
                    MailboxCapacityLimitFirstLevelPercentage = 80,
                    MailboxCapacityLimitSecondLevelPercentage = 95
                }
            };
            // The file is written to the application base directory before any wrapper member is
            // read, because the asserts below read it through the wrapper.
            string exDat = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EX.dat");
            File.WriteAllBytes(exDat, EncryptedXml(settings, ExKeySeed));
            try
            {
                Assert.Equal("Valnenix", ExBrand.Texts.IDS_TOKEN_COMPANY_NAME);
                Assert.Equal("Valnenix", ExBrand.GetBrandTokenValue("IDS_TOKEN_COMPANY_NAME"));
                Assert.True(ExBrand.GetBrandFeatureValue("EnableHelpProductPage"));
                // A feature that is not set in the file reads as false.
                Assert.False(ExBrand.GetBrandFeatureValue("EnableHelpVendorPage"));
                Assert.Equal(95, ExBrand.GetBrandNumericParameterValue("MailboxCapacityLimitSecondLevelPercentage"));
                Assert.True(ExBrand.IsBrandTokenValid("IDS_TOKEN_COMPANY_NAME", false));
                // An unknown token name is reported as invalid rather than throwing.
                Assert.False(ExBrand.IsBrandTokenValid("IDS_NO_SUCH_TOKEN", true));
            }
            finally
            {
                File.Delete(exDat);
            }
        }

        [Fact]
        public void ClmBrandConfigurationLoadsFromShippedClmDat()
        {
            Assert.Equal("Valnenix", ClmBrand.Texts.IDS_BRAND_CURRENTBRAND);
            Assert.Equal("SQL agents:", ClmBrand.Texts.IDS_BRAND_LIC_INFO_PCSQL_AGENTS);
            Assert.True(ClmBrand.Features.ShowRequestLicenseButton);
            Assert.False(ClmBrand.Features.ShowLocationDropDown);
            // The CLM data names the null logger type, which matches the logger factory test's
            // expectation of NullOemLogger.
            Assert.Equal("Valnenix.BrandSpecificServices.NullOemLogger", ClmBrand.OEMLoggerType);
        }
    }
}
