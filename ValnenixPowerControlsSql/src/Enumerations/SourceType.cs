/*
 * Chooses between files and a folder as input; Files is the default value 0.
 */
namespace Valnenix.PowerControls.Sql.Enumerations
{
    //-------------------------------------------------------------------------
    public enum SourceType
    {
        Files,
        Folder
    }
}
