/*
 * Declares a parser that takes keys, values and flags as strings and exposes the parsed results
 * through three read-only properties.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valnenix.CLM.SharedTypes.Rules;
using Valnenix.Diagnostics.AOP.Aspects;

namespace Valnenix.PowerControls.Sql
{
    [HandleException]
    public interface IEnforcementParser
    {
        IEnumerable<string> EnforcementKeys { get; }

        IEnumerable<string> EnforcementValues { get; }

        Enforcements EnforcementFlags { get; }

        /// <summary>
        /// separator is marked [Optional] without a default, so a C# caller may omit it and null is
        /// passed.
        /// </summary>
        void ParseOutEnforcementData(string keys, string values, string flags, [Optional]string separator);
    }
}
