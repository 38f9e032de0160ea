using Valnenix.General;
using System.Windows.Forms;


namespace Valnenix.OEM.CLM.Core
{
    /// <summary>
    /// An interface that represents the UI used by the check.
    /// </summary>
    public interface IOEMLicensingUI
    {
        /// <summary>
        /// Creates the UI controls that will be placed in the check dialog's tab page.
        /// </summary>
        /// <remarks>The implementation should use resource side information to create the controls.</remarks>
        /// <param name="acceleratorOrganiser">An instance of the AcceleratorOrganiser that can assist
        /// with appropriately allocation accelerator keys.</param>
        /// <returns>The main control that gets placed on the default check form.</returns>
        UserControl CreateControls(AcceleratorOrganiser acceleratorOrganiser);

        /// <summary>
        /// Destroys the UI objects after the form is closed.
        /// </summary>
        void DestroyControls();

        /// <summary>
        /// Determines whether the installation check is okay to close. It shouldn't be
        /// processing anything or have any data that is unsaved.
        /// </summary>
        /// <returns>true if the check should be allowed to close; otherwise - false.</returns>
        bool IsOkayToClose();

        /// <summary>
        /// Saves the current UI status to the UI persistor.
        /// </summary>
        void PersistStatus();
    }
}
