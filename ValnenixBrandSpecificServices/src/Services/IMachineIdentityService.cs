/*
 * Supplies a machine identity, registered with a filer-based implementation at startup.
 */
namespace Valnenix.BrandSpecificServices.Services
{
    public interface IMachineIdentityService
    {
        MachineIdentity GetMachineIdentity();
    }
}
