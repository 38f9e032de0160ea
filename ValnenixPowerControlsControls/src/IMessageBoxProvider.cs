/*
 * Declares a contract for showing a captioned message dialog with optional extra buttons and an
 * icon.
 */
using System.Windows.Forms;

namespace Valnenix.PowerControls
{
    public interface IMessageBoxProvider
    {
        /// <summary>
        /// Besides the DialogResult, implementers must assign the out flag licenseFileHasChanged
        /// before returning, as C# requires for out parameters.
        /// </summary>
        DialogResult ShowValnenixMessageBox(IWin32Window parentWindow, string caption, string header, string message, bool showBuyNowButton, bool showLicenseInfoButton, MessageBoxIcon icon, bool dismissFromLicenseInfo, out bool licenseFileHasChanged);
    }
}
