/*
 * Supplies an IP address as text, registered with a local implementation.
 */
namespace Valnenix.BrandSpecificServices.Services
{
    public interface IIpGetter
    {
        string GetIpString();
    }
}
