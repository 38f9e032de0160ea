/*
 * Turns a message template into final text for Asup event descriptions.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valnenix.BrandSpecificServices.Logging
{
    public interface IMessageFormatter
    {
        string FormatMessage(string message);
    }
}
