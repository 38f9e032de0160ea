/*
 * Holds the licensing module's texts as compile-time constants, grouped by the window or use they
 * serve. The registry paths are built by concatenating onto the root constant, so their tokens
 * stay in the combined string and must be expanded on the whole path before it is used. Texts with
 * "\\n" hold a backslash and an n as two characters, which Expander.ConvertToLf turns into line
 * feeds. Texts under the comments that say "without expansion" hold no token.
 */
namespace Valnenix.CLM.Tokeniser
{
    /// <summary>
    /// The licensing module's texts. %NAME% marks a token that Expander.ExpandTokenisedString
    /// replaces with the brand's text of that name; {n} marks an argument the caller formats in.
    /// Texts the callers show without expanding hold no token.
    /// </summary>
    public static class TokenisedStrings
    {
        // Registry locations and value names
        public const string STR_REGISTRY_ROOT_PATH = @"Software\%IDS_TOKEN_REGISTRY_COMPANY_NAME%\%IDS_TOKEN_REGISTRY_PC_PRODUCT_NAME%";
        /// <summary>
        /// Concatenation happens at compile time and keeps both tokens, giving
        /// "Software\%IDS_TOKEN_REGISTRY_COMPANY_NAME%\%IDS_TOKEN_REGISTRY_PC_PRODUCT_NAME%\LicenseHistory"
        /// before expansion.
        /// </summary>
        public const string STR_LIC_REGISTRY_PATH = STR_REGISTRY_ROOT_PATH + @"\LicenseHistory";
        /// <summary>
        /// Adds a third token. If the brand texts have no value for IDS_BRAND_CURRENTBRAND,
        /// Expander leaves "%IDS_BRAND_CURRENTBRAND%" in the path as written and logs a warning.
        /// </summary>
        public const string STR_REGISTRY_BRAND_ROOT_PATH = STR_REGISTRY_ROOT_PATH + @"\%IDS_BRAND_CURRENTBRAND%";
        /// <summary>
        /// Value names under the paths above; they hold no token and need no expansion.
        /// </summary>
        public const string STR_REGISTRY_OPTION_VALUE = "Options";
        public const string STR_REGISTRY_LOCATION_KEY_NAME = "Location";

        // Licence information window
        public const string STR_LIC_INFO_PRODUCT_VERSION_FREE = "Free version";
        public const string STR_LIC_INFO_LICENSE_DETAILS = "License details";
        public const string STR_LIC_INFO_SERVER_LICENSE_DETAILS = "License server details";
        public const string STR_LIC_INFO_CLS_ACTIVE_MESSAGE = "%IDS_TOKEN_PC_PRODUCT_NAME% is licensed through a central license server.";
        public const string STR_LIC_INFO_CLS_SERVER = "License server: {0}";
        public const string STR_LIC_INFO_SQL_INSTANCE_COUNT = "Licensed SQL Server instances: {0}";
        public const string STR_LIC_INFO_LICENSED_TO = "Licensed to:";
        public const string STR_LIC_INFO_EXPIRY = "Expires:";
        public const string STR_LIC_INFO_ACTIVATION_REQUIRED = "This license must be activated before %IDS_TOKEN_SHORT_PRODUCT_NAME% can be used.";
        public const string STR_LIC_INFO_DEFAULT_LICENSE_KEY_ERROR = "No license key has been entered. Enter a license key to use %IDS_TOKEN_PC_PRODUCT_NAME%.";
        public const string STR_LIC_INFO_DEFAULT_LICENSE_ERROR = "No license has been selected. Select a license file to use %IDS_TOKEN_PC_PRODUCT_NAME%.";
        public const string STR_LIC_INFO_SEAT_LIMIT = "Seat limit: {0}";
        public const string STR_LIC_INFO_ONLINE_AUTHORIZATION = "Authorized online";
        public const string STR_LIC_INFO_LOCAL_AUTHORIZATION = "Authorized by license file";
        public const string STR_LIC_INFO_LICENSED_MAILBOX_COUNT = "Mailboxes: {0}";
        /// <summary>
        /// Two arguments in order, used then limit: formatting with 40 and 100 gives "40 used of
        /// 100".
        /// </summary>
        public const string STR_LIC_INFO_ONLINE_MAILBOX_LIMIT = "{0} used of {1}";
        public const string STR_LIC_INFO_NO_COMMUNICATION = "the license service could not be reached";
        public const string STR_LIC_INFO_LICENSED_CAPACITY = "Capacity: {0}";
        /// <summary>
        /// Two arguments in order, protected then remaining amount.
        /// </summary>
        public const string STR_LIC_INFO_ONLINE_CAPACITY_LIMIT = "{0} protected, {1} remaining";
        public const string STR_LIC_INFO_MAILBOX_LIMIT = "Mailbox limit: {0}";
        public const string STR_LIC_INFO_TERABYTE_LIMIT = "Capacity limit: {0}";
        public const string STR_LIC_INFO_EXCHANGE_SERVERS = "Licensed Exchange servers:";
        public const string STR_LIC_INFO_EXCHANGE_SERVER_QUOTA_SLOTS = "Free Exchange server slots: {0}";
        public const string STR_LIC_INFO_SHAREPOINT_DATABASES = "Licensed SharePoint databases:";
        public const string STR_LIC_INFO_SHAREPOINT_DATABASE_QUOTA_SLOTS = "Free SharePoint database slots: {0}";
        public const string STR_LIC_INFO_CONNECT_SERVER_QUESTION = "The license server cannot be reached. Do you want to connect to a license server now?";
        public const string STR_LIC_INFO_CONNECT_SERVER_CAPTION = "Connect to License Server";
        public const string STR_LIC_INFO_RESELECT = "The selected license is not valid. Select another license.";
        public const string STR_LIC_INFO_CAPTION_BAD_LIC_SELECT = "Invalid License";
        public const string STR_LIC_INFO_INVALID_LIC_FILE = "The selected file is not a valid license file.";
        public const string STR_LIC_INFO_INVALID_FIELD = "Invalid License File";
        public const string STR_LIC_FILE_DIALOG_TITLE = "Select License File";
        /// <summary>
        /// Windows Forms file dialog filter syntax: a description and a pattern separated by a bar,
        /// here a single pair matching every file.
        /// </summary>
        public const string STR_LIC_FILE_DIALOG_FILTER = "All files (*.*)|*.*";

        // Free trial (shown without expansion)
        public const string STR_FREE_TRIAL_EXPIRED = "The free trial has expired.";
        /// <summary>
        /// Takes no argument; a count of one uses this singular text instead of the plural text
        /// below.
        /// </summary>
        public const string STR_FREE_TRIAL_ONE_DAY_REMAINING = "1 day of the free trial remains.";
        /// <summary>
        /// Formatting with 5 gives "5 days of the free trial remain."
        /// </summary>
        public const string STR_FREE_TRIAL_DAYS_REMAINING = "{0} days of the free trial remain.";

        // Online authorization (logged without expansion)
        public const string STR_OAS_DISCONNECTION_INFO = "Disconnected from the online authorization service.";

        // Errors
        public const string STR_ERR_CAPTION_GENERIC = "%IDS_TOKEN_SHORT_PRODUCT_NAME% Error";
        public const string STR_ERR_LIC_BAD = "The license is not valid.";
        public const string STR_ERR_LIC_NOCONNECTION = "The online license service could not be reached.";
        /// <summary>
        /// {0} takes the hardware key failure code.
        /// </summary>
        public const string STR_ERR_HASP_FAIL_CODE = "The hardware key does not match the license (code {0}).";
        public const string STR_ERR_BUYONLINE_WEBSITE = "The web page for buying %IDS_TOKEN_PC_PRODUCT_NAME% could not be opened.";
        public const string STR_ERR_LIC_FILE_NOT_ACCESSIBLE = "The license file cannot be accessed ({0}).";
        /// <summary>
        /// {0} takes a reason. Formatting with STR_ERR_LIC_CODE_INVALID_CHECKSUM gives "The license
        /// is invalid (checksum mismatch)."
        /// </summary>
        public const string STR_ERR_LIC_INVALID = "The license is invalid ({0}).";
        /// <summary>
        /// The reason texts below are lowercase and have no closing period, so they read correctly
        /// inside the parentheses of the two texts above.
        /// </summary>
        public const string STR_ERR_LIC_CODE_FILE_NOT_FOUND = "file not found";
        public const string STR_ERR_LIC_CODE_INVALID_CHECKSUM = "checksum mismatch";
        public const string STR_ERR_LIC_CODE_FILE_IS_BAD = "file is damaged";

        // Licence code request window
        public const string STR_LICENSE_CODE_REQ_TITLE = "License Code Request";
        public const string STR_LICENSE_REQUEST_HEADER_NOTE = "Fill in the details below to request a license code for %IDS_TOKEN_PC_PRODUCT_NAME%.";
        public const string STR_INVALID_EMAIL_TEXT = "Enter a valid e-mail address.";
        public const string STR_INVALID_EMAIL_CAPTION = "Invalid E-mail Address";
        public const string STR_INVALID_PHONE_NUM_TEXT = "Enter a valid telephone number.";
        public const string STR_INVALID_PHONE_NUM_CAPTION = "Invalid Telephone Number";
        /// <summary>
        /// The trailing space stays after expansion, because Expander replaces only the token and
        /// keeps the text around it.
        /// </summary>
        public const string STR_PRIVACY_STATEMENT_START = "%IDS_PRIVACY_POLICY_TEXT% ";
        public const string STR_PRIVACY_URL_PATH = "";
        public const string STR_PRIVACY_STATEMENT_END = ".";

        // Quota slots on the licence server
        public const string STR_LIC_QUOTA_PCEX_CAPTION_ADD = "Exchange Server License";
        public const string STR_LIC_QUOTA_PCEX_HEADING_ADD = "Add Exchange server to the license?";
        /// <summary>
        /// {0} is the server name and {1} the count of free slots. Each "\\n" breaks a line only
        /// after Expander.ConvertToLf; without that call the two characters are shown as they are.
        /// </summary>
        public const string STR_LIC_QUOTA_PCEX_ADD = "The Exchange server {0} is not yet licensed.\\n{1} server slot(s) are free.\\nDo you want to use one for this server?";
        public const string STR_LIC_QUOTA_PCEX_ADD_FAIL = "The Exchange server {0} could not be added to the license.";
        public const string STR_LIC_CAPTION_QUOTA_PCEX_ADD_FAIL = "Exchange Server License";
        public const string STR_LIC_QUOTA_PCSP_CAPTION_ADD = "SharePoint Database License";
        public const string STR_LIC_QUOTA_PCSP_HEADING_ADD = "Add SharePoint database to the license?";
        /// <summary>
        /// Takes three arguments: {0} and {1} name the database and {2} is the count of free slots.
        /// Like the Exchange text above, it needs ConvertToLf for its line breaks.
        /// </summary>
        public const string STR_LIC_QUOTA_PCSP_ADD = "The SharePoint database {0} ({1}) is not yet licensed.\\n{2} database slot(s) are free.\\nDo you want to use one for this database?";
        public const string STR_LIC_QUOTA_PCSP_ADD_FAIL = "The SharePoint database {0} ({1}) could not be added to the license.";
        public const string STR_LIC_CAPTION_QUOTA_PCSP_ADD_FAIL = "SharePoint Database License";

        // Central licence server seats
        public const string STR_CLS_NO_SEAT_CAPTION = "No License Seat Available";
        /// <summary>
        /// {0} takes the seat count, so formatting with 5 gives "All 5 license seats are in use.
        /// Try again when a seat is free."
        /// </summary>
        public const string STR_CLS_NO_SEAT = "All {0} license seats are in use. Try again when a seat is free.";
    }
}
