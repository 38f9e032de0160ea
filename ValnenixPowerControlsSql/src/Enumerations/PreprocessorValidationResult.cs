/*
 * Two-state validation outcome; Valid is 0, so a default value reads as Valid.
 */
namespace Valnenix.PowerControls.Sql.Enumerations
{
    //-------------------------------------------------------------------------
    public enum PreprocessorValidationResult
    {
        Valid,
        Invalid
    }
}
