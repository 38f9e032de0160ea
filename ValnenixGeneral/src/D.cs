using System.Diagnostics;
using Valnenix.Diagnostics;

namespace Valnenix.General
{
    /// <summary>
    /// Short-hand diagnostics: writes to the Valnenix.Diagnostics log.
    /// </summary>
    public static class D
    {
        /// <summary>
        /// Writes an error line.
        /// </summary>
        public static void E(string message)
        {
            Logger.Write("Error: " + message, TraceLevel.Error);
        }
    }
}
