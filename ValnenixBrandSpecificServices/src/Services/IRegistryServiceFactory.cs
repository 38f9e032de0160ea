/*
 * Builds registry services for one application, one for license history and one for configuration,
 * each starting from a given root key.
 */
using Microsoft.Win32;
using Valnenix.CLM.SharedTypes.ApplicationIds;

namespace Valnenix.BrandSpecificServices.Services
{
    public interface IRegistryServiceFactory
    {
        IRegistryService CreateRegistryLicenseHistoryService(ApplicationId appId, RegistryKey rootKey);
        IRegistryService CreateRegistryConfigService(ApplicationId appId, RegistryKey rootKey);
    }
}
