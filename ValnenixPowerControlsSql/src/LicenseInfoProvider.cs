using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Shows the licence information until the licence passes the check or the user closes it.
    /// </summary>
    public class LicenseInfoProvider : ILicenseInfoProvider
    {
        private readonly ILicensingService licensingService;

        public LicenseInfoProvider(ILicensingService licensingService)
        {
            this.licensingService = licensingService;
        }

        public void ShowLicenseInfoLoop()
        {
            while (true)
            {
                bool licenseFileHasChanged;
                var result = licensingService.ShowLicenseInfoDialog(null, out licenseFileHasChanged);
                if (result == DialogResult.Cancel || licensingService.FullLicenseCheck(null, string.Empty, null, true, false))
                    break;
            }
        }
    }
}
