/*
 * Supplies the operating system version as text, registered with a Windows implementation.
 */
namespace Valnenix.BrandSpecificServices.Services
{
    public interface ISystemVersionGetter
    {
        string GetSystemVersion();
    }
}
