/*
 * An internal enum with one member, MainForm, which is therefore also its default value.
 */
namespace Valnenix.PowerControls.Sql.Enumerations
{
    //-------------------------------------------------------------------------
    enum FormPreference
    {
        MainForm
    }
}
