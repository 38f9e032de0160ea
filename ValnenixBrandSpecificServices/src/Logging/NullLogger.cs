/*
 * Logger that discards every entry and always reports success.
 */
namespace Valnenix.BrandSpecificServices.Logging
{
    public class NullLogger : ILogger
    {
        public bool Log(LogInfo logInfo)
        {
            return true;
        }
    }
}
