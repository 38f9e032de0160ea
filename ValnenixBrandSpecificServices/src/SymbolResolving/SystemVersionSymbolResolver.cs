/*
 * Supplies the SYSTEM_VERSION symbol's value from the system version getter. With
 * WindowsVersionGetter that is the registry product name, a fixed message, or null.
 */
using Valnenix.BrandSpecificServices.Services;

namespace Valnenix.BrandSpecificServices.SymbolResolving
{
    public class SystemVersionSymbolResolver : ISymbolResolver
    {
        private readonly ISystemVersionGetter _systemVersionGetter;

        public SystemVersionSymbolResolver(ISystemVersionGetter systemVersionGetter)
        {
            _systemVersionGetter = systemVersionGetter;
        }

        public string Resolve()
        {
            return _systemVersionGetter.GetSystemVersion();
        }

        public string SymbolName { get { return Symbol.SYSTEM_VERSION.ToString(); } }
    }
}
