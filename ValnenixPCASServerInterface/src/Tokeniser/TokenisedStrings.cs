/*
 * All members are constant strings, and only the registry root path holds a %NAME% token, so it
 * alone needs expanding before use while the rest are used as they stand.
 */
namespace Valnenix.AdminServer.Common.Tokeniser
{
    /// <summary>
    /// Texts, names and paths of the admin server interface. A %NAME% part stands for the brand
    /// text of that name and is filled in by Expander.ExpandTokenisedString.
    /// </summary>
    public static class TokenisedStrings
    {
        /// <summary>
        /// A relative registry key path with backslash separators; the brand token is its second
        /// segment, so each brand gets its own key once the path is expanded.
        /// </summary>
        public const string STR_REG_ROOT_PATH = @"Software\%IDS_BRAND_CURRENTBRAND%\AdminServer";
        public const string AUDIT_TRANSACTION_STANDALONE = "Standalone";
        public const string CAP_CONNECTION_MANUAL = "Manual";
        public const string CAP_CONNECTION_ADS = "Active Directory";
        public const string CAP_CONNECTION_REGISTRY = "Registry";
        public const string CAP_CONNECTION_UNKNOWN = "Unknown";
        public const string MSG_REFUSALS_CHANGED = "The permission refusals have changed.";
        public const string ERR_OPERATION_FAILED = "The operation failed.";
        /// <summary>
        /// NAME_ values are single words without spaces, unlike the CAP_ captions above such as
        /// "Active Directory".
        /// </summary>
        public const string NAME_ADS_FLAG = "ADSFlag";
        public const string NAME_AUDIT_LOG_FILEPATH = "AuditLogFilePath";
        public const string NAME_AUDIT_LOG_VALIDATION_TEST = "AuditLogValidationTest";
        public const string NAME_DATETIME = "DateTime";
        public const string NAME_PERMISSIONSETTINGSFILEPATH = "PermissionSettingsFilePath";
        public const string NAME_PERMISSION_ITERATION_INDEX = "PermissionIterationIndex";
        public const string NAME_PERMISSION_REFUSAL_RECORD = "PermissionRefusalRecord";
        public const string NAME_PERMISSION_TEST = "PermissionTest";
        public const string NAME_PORT_NUMBER = "PortNumber";
        public const string NAME_RESULTS = "Results";
        public const string NAME_SERVICEPLUGININFOLIST = "ServicePluginInfoList";
    }
}
