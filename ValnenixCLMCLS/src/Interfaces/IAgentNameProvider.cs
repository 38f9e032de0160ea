namespace Valnenix.CLM.CLS.Interfaces
{
    /// <summary>
    /// Agent naming data for license readers: the letters that agent entries of a license are
    /// decoded with, and the OEM map.
    /// </summary>
    public interface IAgentNameProvider
    {
        string AgentLetters { get; }
        EncryptionDictionary OemDict { get; }
    }
}
