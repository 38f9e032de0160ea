/*
 * Shows the product's message box modally over a parent window, returns its result, and passes
 * back whether the licence file changed while it was open.
 */
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql
{
    public class MessageBoxProvider : IMessageBoxProvider
    {
        public DialogResult ShowValnenixMessageBox(IWin32Window parentWindow, string caption, string header, string message, bool showBuyNowButton, bool showLicenseInfoButton, MessageBoxIcon icon,
                                                  bool dismissFromLicenseInfo, out bool licenseFileHasChanged)
        {
            // DismissOnLicenseInfoOk must be set before ShowDialog, which blocks until the box
            // closes; the using disposes the box after its flag is read.
            using (ValnenixMessageBox dlg = new ValnenixMessageBox(caption, header, message, showBuyNowButton, showLicenseInfoButton, icon))
            {
                dlg.DismissOnLicenseInfoOk = dismissFromLicenseInfo;
                DialogResult rv = dlg.ShowDialog(parentWindow);
                licenseFileHasChanged = dlg.LicenseFileHasChanged;
                return rv;
            }
        }
    }
}
