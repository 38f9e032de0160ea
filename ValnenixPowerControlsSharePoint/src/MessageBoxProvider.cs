/*
 * Shows a ValnenixMessageBox modally over the given parent window and returns the button result,
 * along with whether the box reports a changed license file.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Valnenix.PowerControls.SharePoint
{
    public class MessageBoxProvider: IMessageBoxProvider
    {
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", MessageId = "dlg")]
        public DialogResult ShowValnenixMessageBox(IWin32Window parentWindow, string caption, string header, string message, bool showBuyNowButton, bool showLicenseInfoButton, MessageBoxIcon icon,
                                                  bool dismissFromLicenseInfo, out bool licenseFileHasChanged)
        {
            using (ValnenixMessageBox dlg = new ValnenixMessageBox(caption, header, message, showBuyNowButton, showLicenseInfoButton,null,icon))
            {
                dlg.DismissOnLicenseInfoOk = dismissFromLicenseInfo;
                DialogResult rv = dlg.ShowDialog(parentWindow);
                // This is read after ShowDialog returns but before the using block disposes the
                // dialog, so the flag is still available.
                licenseFileHasChanged = dlg.LicenseFileHasChanged;
                return rv;
            }
        }
    }
}
