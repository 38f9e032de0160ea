namespace Valnenix.CLM.CLS.Interfaces
{
    /// <summary>
    /// OEM side of the license decision: whether the OEM grants a free trial when there is no
    /// license.
    /// </summary>
    public interface IOemValidAgentChecker
    {
        bool HasFreeTrialMode { get; }
    }
}
