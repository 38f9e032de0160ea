/*
 * Stands in for an OEM licensing UI that shows nothing: it returns no control, always permits
 * closing and saves nothing, tracking only whether controls are currently created.
 */
using Valnenix.General;
using System;
using System.Windows.Forms;


namespace Valnenix.OEM.CLM.Core
{
    public class OEMDummyUI : IOEMLicensingUI
    {
        private bool isCreated;

        public OEMDummyUI()
        {
            isCreated = false;
        }

        public UserControl CreateControls(AcceleratorOrganiser acceleratorOrganiser)
        {
            // A second CreateControls without a DestroyControls in between throws, so callers must
            // pair the two calls.
            if (isCreated)
            {
                throw new InvalidOperationException("The previous OEM UI controls were not destroyed.");
            }
            isCreated = true;
            return null;
        }

        public void DestroyControls()
        {
            isCreated = false;
        }

        public bool IsOkayToClose()
        {
            return true;
        }

        public void PersistStatus()
        {
        }
    }
}
