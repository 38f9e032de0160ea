/*
 * Enumerates the data wizard's pages, followed by a trailing count member.
 */
namespace Valnenix.PowerControls.Sql.DataWizard
{
    //-------------------------------------------------------------------------
    public enum SqlWizardPages
    {
        OpenSourcePage,
        OpenTargetPage,
        /// <summary>
        /// Has value 2, the number of members before it.
        /// </summary>
        NumPages
    }
}
