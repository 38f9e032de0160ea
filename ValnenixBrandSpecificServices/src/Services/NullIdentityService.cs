/*
 * Identity source that always returns a default identity with both fields null.
 */
namespace Valnenix.BrandSpecificServices.Services
{
    public class NullIdentityService : IMachineIdentityService
    {
        public MachineIdentity GetMachineIdentity()
        {
            return new MachineIdentity();
        }
    }
}
