/*
 * Builds registry services for the license-history and config paths, each expanded from a
 * tokenised string. A 64-bit process given Registry.LocalMachine gets the native
 * RegistryService64BitHKLM. Every other combination gets the managed RegistryService on the given
 * root.
 */
using Microsoft.Win32;
using Valnenix.BrandSpecificServices.Preferences;
using Valnenix.CLM.Tokeniser;
using Valnenix.CLM.SharedTypes;
using Valnenix.CLM.SharedTypes.ApplicationIds;

namespace Valnenix.BrandSpecificServices.Services
{
    public class RegistryServiceFactory : IRegistryServiceFactory
    {
        public IRegistryService CreateRegistryLicenseHistoryService(ApplicationId appId, RegistryKey rootKey)
        {
            var rootPath = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_REGISTRY_PATH);
            return GetRegistryConfigService(rootKey, rootPath);
        }

        public IRegistryService CreateRegistryConfigService(ApplicationId appId, RegistryKey rootKey)
        {
            var rootPath = Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_ROOT_PATH);
            return GetRegistryConfigService(rootKey, rootPath);
        }

        private IRegistryService GetRegistryConfigService(RegistryKey rootKey, string rootPath)
        {
            // RegistryKey has no == overload, so this compares references. Only the
            // Registry.LocalMachine instance itself selects the native path, not another key
            // opened on the same hive.
            if (RegistryNativeMethods.Is64BitProcess && rootKey == Registry.LocalMachine)
            {
                return new RegistryService64BitHKLM(rootPath);
            }
            return new RegistryService(rootPath, rootKey);
        }
    }
}
