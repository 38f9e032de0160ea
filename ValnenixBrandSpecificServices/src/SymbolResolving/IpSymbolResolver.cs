/*
 * Supplies the LOCAL_IP symbol's value from the IP getter. With LocalIpGetter this may be a
 * message text rather than an address.
 */
using Valnenix.BrandSpecificServices.Services;

namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public class IpSymbolResolver : ISymbolResolver
    {
        private readonly IIpGetter _ipListGetter;

        public IpSymbolResolver(IIpGetter ipListGetter)
        {
            _ipListGetter = ipListGetter;
        }

        public string Resolve()
        {
            return _ipListGetter.GetIpString();
        }

        public string SymbolName { get { return Symbol.LOCAL_IP.ToString(); } }
    }
}
