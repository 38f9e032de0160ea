namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>Which characters a SQL Server name ("server" or "server\instance") can hold.</summary>
    public static class SQLServerNameValidator
    {
        private const string AllowedPunctuation = "\\-_.$#@";

        /// <summary>
        /// True for a character that can't be part of a server name; editing keys (control
        /// characters such as backspace) are allowed.
        /// </summary>
        public static bool IsInvalidSQLChar(char c)
        {
            return !(char.IsLetterOrDigit(c) || char.IsControl(c) || AllowedPunctuation.IndexOf(c) >= 0);
        }
    }
}
