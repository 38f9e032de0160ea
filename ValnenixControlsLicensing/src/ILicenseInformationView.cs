/*
 * Declares the two halves of the license information window: a view, which its model drives
 * through write-only properties and Set calls, and a model, which the view calls on each user
 * action. The model gets the view only through Initialise. After that the model fills in product
 * and license text and switches controls on or off. The view passes text edits, browsing, OK and
 * closing back to the model.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.General;

namespace Valnenix.Controls.Licensing
{
    /// <summary>
    /// The license information window as its model drives it.
    /// </summary>
    public interface ILicenseInformationView
    {
        IWin32Window WindowHandle { get; }
        AcceleratorOrganiser AccleratorOrganisers { get; }
        bool ShowBuyNowButton { set; }
        bool UseLicenseKeyCode { set; }
        bool ShowLocationDropDown { set; }
        void SetProductName(string productName);
        void SetEdition(string edition);
        void SetClsActiveMessage(string message);
        void SetLicenseDetailsTitle(string title);
        void SetLicenseDetails(ReadOnlyCollection<string> details);
        void SetLicenseString(string licenseString);
        void InsertOEMUI(UserControl oemUi);
        /// <summary>
        /// Lets the model show messages owned by the window rather than by no window.
        /// </summary>
        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }

    /// <summary>
    /// What the license information window asks of its model.
    /// </summary>
    public interface ILicenseInformationModel
    {
        void Initialise(ILicenseInformationView view);
        void BuyNowClicked();
        ClientErrorCode OASAgentStateOnLastDisplay { get; }
        void LicenseFilePath_TextChanged(string licenseStringFromTexBox);
        void GetBrowseDialogSettings(string licenseFilePath, out string title, out string filter, out string initalDirectory, out string fileName);
        bool BrowsedToFile(string licenseFilePath);
        bool CheckLicenseIsValid(string licenseString);
        /// <summary>
        /// Returns whether the window may close with the given license string;
        /// LicenseInformationForm accepts OK only on true.
        /// </summary>
        bool ViewClosing(string licenseString);
        void ViewClosed();
        bool UseLicenseKeyCode { get; }
    }
}
