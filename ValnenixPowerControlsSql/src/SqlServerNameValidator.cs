using System;
using System.Linq;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Checks what is typed into the target page: "server[\instance][,port]", the login and the
    /// database name, against SQL Server's naming rules.
    /// </summary>
    public static class SqlServerNameValidator
    {
        private const int MaxSysnameLength = 128;
        private const int MaxInstanceNameLength = 16;
        private const int MaxHostNameLength = 255;

        // Characters that never appear in a server, instance or port text.
        private static readonly char[] InvalidServerNameChars = { ' ', '/', ':', '*', '?', '"', '<', '>', '|', ';', '=', '\'', '{', '}', '[', ']', '@', '!', '%', '^', '+', '~', '`' };

        // Names SQL Server keeps for itself and refuses as named instances.
        private static readonly string[] ReservedInstanceNames = { "DEFAULT", "MSSQLSERVER" };

        public static bool ValidatePassword(string password)
        {
            return password != null && password.Length <= MaxSysnameLength;
        }

        public static bool ValidateUserName(string userName)
        {
            return !string.IsNullOrWhiteSpace(userName) && userName.Length <= MaxSysnameLength && !userName.Any(char.IsControl);
        }

        public static bool ValidateDatabaseName(string databaseName)
        {
            return !string.IsNullOrWhiteSpace(databaseName) && databaseName.Length <= MaxSysnameLength && !databaseName.Any(char.IsControl);
        }

        /// <summary>
        /// Splits "server\instance,port"; parts that are absent come back empty.
        /// </summary>
        public static void GetNamePartsAndPort(string sqlServerName, out string serverName, out string instanceName, out string port)
        {
            var text = sqlServerName ?? string.Empty;
            port = string.Empty;
            var comma = text.IndexOf(',');
            if (comma >= 0)
            {
                port = text.Substring(comma + 1).Trim();
                text = text.Substring(0, comma);
            }
            var slash = text.IndexOf('\\');
            serverName = (slash >= 0 ? text.Substring(0, slash) : text).Trim();
            instanceName = slash >= 0 ? text.Substring(slash + 1).Trim() : string.Empty;
        }

        /// <summary>No port, or a number from 1 to 65535.</summary>
        public static bool ValidatePortNumberValue(string port)
        {
            if (string.IsNullOrEmpty(port))
                return true;
            int value;
            return port.All(char.IsDigit) && int.TryParse(port, out value) && value >= 1 && value <= 65535;
        }

        /// <summary>
        /// No instance (the default one), or a name of at most 16 characters that starts with a
        /// letter, '_' or '&amp;', goes on with letters, digits, '_', '$' or '#', and is not reserved.
        /// </summary>
        public static bool ValidSQLNamedInstanceName(string instanceName, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (string.IsNullOrEmpty(instanceName))
                return true;

            if (ReservedInstanceNames.Contains(instanceName.ToUpperInvariant()))
            {
                errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_INSTANCE_NAME_KEYWORD);
                return false;
            }

            var first = instanceName[0];
            var valid = instanceName.Length <= MaxInstanceNameLength
                        && (char.IsLetter(first) || first == '_' || first == '&')
                        && instanceName.Skip(1).All(c => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#');
            if (!valid)
                errorMessage = StringExpander.ExpandTokenisedString(Resources.STR_TW_BAD_INSTANCE_NAME);
            return valid;
        }

        /// <summary>A host name, an address, "." or "(local)".</summary>
        public static bool ValidateSqlServerName(string serverName)
        {
            if (string.IsNullOrWhiteSpace(serverName) || serverName.Length > MaxHostNameLength)
                return false;
            if (serverName == "." || string.Equals(serverName, "(local)", StringComparison.OrdinalIgnoreCase))
                return true;
            return serverName.All(c => char.IsLetterOrDigit(c) || c == '-' || c == '.' || c == '_');
        }

        public static bool IsInvalidSQLChar(char c)
        {
            return !char.IsControl(c) && InvalidServerNameChars.Contains(c);
        }

        public static bool IsInvalidSqlPortNumberChar(char c)
        {
            return !char.IsControl(c) && !char.IsDigit(c);
        }
    }
}
