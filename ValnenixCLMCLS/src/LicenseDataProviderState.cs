namespace Valnenix.CLM.CLS
{
    /// <summary>
    /// State of a license data source. Only Healthy lets the license be used; the default value
    /// is NotAccessible.
    /// </summary>
    public enum LicenseDataProviderState
    {
        NotAccessible,
        Unknown,
        ReadError,
        ContentFail,
        VersionCompatibilityFail,
        Healthy
    }
}
