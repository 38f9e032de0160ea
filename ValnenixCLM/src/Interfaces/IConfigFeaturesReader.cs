/*
 * Four boolean switches for the license dialog buttons, the location drop-down and use of the
 * license key code.
 */
namespace Valnenix.CLM.Interfaces
{
    public interface IConfigFeaturesReader
    {
        bool ShouldBuyNowButtonBeVisible();
        bool ShouldRequestLicenseButtonBeVisible();
        bool UseLicenseKeyCode();
        bool ShouldLocationDropDownBeVisible();
    }
}
