/*
 * Contract for sending one log entry and reporting whether it was sent.
 */
namespace Valnenix.BrandSpecificServices.Logging
{
    public interface ILogger
    {
        bool Log(LogInfo logInfo);
    }
}
