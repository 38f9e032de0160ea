/*
 * Declares one parameterless void method; the interface carries the HandleException aspect
 * attribute.
 */
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Diagnostics.AOP.Aspects;

namespace Valnenix.PowerControls.Sql
{
    [HandleException]
    public interface ILicenseInfoProvider
    {
        void ShowLicenseInfoLoop();
    }
}
