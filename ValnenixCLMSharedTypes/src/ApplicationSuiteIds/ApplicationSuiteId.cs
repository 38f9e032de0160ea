namespace Valnenix.CLM.SharedTypes.ApplicationSuiteIds
{
    /// <summary>
    /// Identifier for an application suite - this enum is synchronized with the Identity Table in the Configuration Server Database
    /// </summary>
    public enum ApplicationSuiteId
    {
        /// <summary>
        /// Numeric values are stored elsewhere; keep existing numbers fixed.
        /// </summary>
        None = 0,
        PowerControls = 1
    }
}
