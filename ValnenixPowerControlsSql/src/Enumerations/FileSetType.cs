/*
 * Lists the kinds of file set; Unknown comes first, so it is the default value 0.
 */
namespace Valnenix.PowerControls.Sql.Enumerations
{
    //-------------------------------------------------------------------------
    public enum FileSetType
    {
        Unknown,
        Bak,
        MdfNdfLdf
    }
}
