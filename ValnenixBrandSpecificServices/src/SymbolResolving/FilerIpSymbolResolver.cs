/*
 * Supplies the FILER_IP symbol's value as the IP address from the machine identity service. Each
 * Resolve asks the service afresh, and the null identity service yields null.
 */
using Valnenix.BrandSpecificServices.Services;

namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public class FilerIpSymbolResolver : ISymbolResolver
    {
        private readonly IMachineIdentityService _machineIdentityService;

        public FilerIpSymbolResolver(IMachineIdentityService machineIdentityService)
        {
            _machineIdentityService = machineIdentityService;
        }

        public string Resolve()
        {
            return _machineIdentityService.GetMachineIdentity().IpAddress;
        }

        public string SymbolName { get { return Symbol.FILER_IP.ToString(); } }
    }
}
