/*
 * Supplies the FILER_HOSTNAME symbol's value as the host name from the machine identity service.
 * It asks the service again on each Resolve, so with FilerIdentityService every call reloads
 * preferences and may query DNS.
 */
using Valnenix.BrandSpecificServices.Services;

namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public class FilerHostNameSymbolResolver : ISymbolResolver
    {
        private readonly IMachineIdentityService _machineIdentityService;

        public FilerHostNameSymbolResolver(IMachineIdentityService machineIdentityService)
        {
            _machineIdentityService = machineIdentityService;
        }

        public string Resolve()
        {
            return _machineIdentityService.GetMachineIdentity().HostName;
        }

        public string SymbolName { get { return Symbol.FILER_HOSTNAME.ToString(); } }
    }
}
