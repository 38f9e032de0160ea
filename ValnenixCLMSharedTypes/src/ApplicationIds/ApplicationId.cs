namespace Valnenix.CLM.SharedTypes.ApplicationIds
{
    /// <summary>
    /// Identifier for an application - this enum is synchronized with the Identity Table in the Configuration Server Database
    /// </summary>
    public enum ApplicationId
    {
        /// <summary>
        /// Numeric values are stored elsewhere, so existing members must keep their numbers.
        /// </summary>
        None = 0,
        Pcex = 1,
        Pcew,
        Pcsp,
        Pcsql
    }
}
