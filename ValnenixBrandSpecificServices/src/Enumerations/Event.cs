/*
 * Events that can be logged; numbering starts at 1, and the logger casts these values to and from
 * integer log ids.
 */
namespace Valnenix.BrandSpecificServices.Enumerations
{
    public enum Event
    {
        ApplicationStart = 1,
        OpenDataset,
        SystemInformation,
        EnvironmentInformation,
        Restore,
        Crash, 
        ServiceStart,
        ServiceStop,
        ServiceRestart
    }
}
