/*
 * Names the four parts of a version number, ordered major to build and valued 0 to 3.
 */
namespace Valnenix.PowerControls.Sql.Enumerations
{
    //-------------------------------------------------------------------------
    public enum FileVersionPart
    {
        MajorVersion,
        MinorVersion,
        ReleaseVersion,
        BuildVersion
    }
}
