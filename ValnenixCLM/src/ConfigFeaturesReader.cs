/*
 * Answers the licensing UI's questions about which buttons and drop-downs to show and whether a
 * license key code is used, by returning the matching flag from the brand-specific feature
 * settings, so the answers follow whichever brand configuration is loaded.
 */
using Valnenix.BrandConfig;
using BrandResourceWrapper = Valnenix.BrandConfig.BrandResourceWrapper;

namespace Valnenix.CLM
{
    public class ConfigFeaturesReader : Interfaces.IConfigFeaturesReader
    {
        public bool ShouldBuyNowButtonBeVisible()
        {
            return BrandResourceWrapper.BrandSpecific.Features.ShowBuyNowButton;
        }

        public bool ShouldRequestLicenseButtonBeVisible()
        {
            return BrandResourceWrapper.BrandSpecific.Features.ShowRequestLicenseButton;
        }

        public bool UseLicenseKeyCode()
        {
            return BrandResourceWrapper.BrandSpecific.Features.UseLicenseKeyCode;
        }

        public bool ShouldLocationDropDownBeVisible()
        {
            return BrandResourceWrapper.BrandSpecific.Features.ShowLocationDropDown;
        }
    }
}
