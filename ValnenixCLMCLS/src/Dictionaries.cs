using System.Collections.Generic;
using Valnenix.CLM.SharedTypes.Rules;

namespace Valnenix.CLM.CLS
{
    /// <summary>
    /// Map for confidential data (keys for encrypted license values, OEM data), filled by the
    /// client program and passed through the licensing layers unchanged.
    /// </summary>
    public class EncryptionDictionary : Dictionary<string, string>
    {
    }

    /// <summary>
    /// Map of license enforcement modes by name, filled by the client program.
    /// </summary>
    public class EnforcementDictionary : Dictionary<string, Enforcements>
    {
    }
}
