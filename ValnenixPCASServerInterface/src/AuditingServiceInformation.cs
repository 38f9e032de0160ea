using System;
using System.Collections.Generic;
using System.Linq;
using Valnenix.General;
using Valnenix.General.ActiveDirectory;
using Valnenix.AdminServer.Common.Tokeniser;

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// Contains information specific to the auditing service and a set of utility methods for accessing the facilities provided by it.
    /// </summary>
    public class AuditingServiceInformation // not derived off an interface, no need
    {
        /// <summary>
        /// Makes a value list that can be passed as the command parameters to the audit command.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="transaction">The transaction tag.</param>
        /// <param name="transactionID">The transaction ID.</param>
        /// <returns></returns>
        public static List<object> MakeParameterList(string message, string transaction, int transactionID)
        {
            // The time is formatted with "T", the current culture's long time pattern, so it
            // carries no date and its layout varies with the machine's culture. The transaction ID
            // is cast to UInt32, so a negative ID wraps to a large unsigned value.
            return new List<object> {DateTime.UtcNow.ToString("T"), message, transaction, (UInt32)transactionID};
        }
        /// <summary>
        /// Makes a value list that can be passed as the command parameters to the audit command without specifying a transaction.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public static List<object> MakeParameterList(string message, string transaction)
        {
            // A transaction ID of zero marks an entry that has no transaction.
            return MakeParameterList(message, transaction, 0);
        }
        public static List<object> MakeParameterList(string message)
        {
            // Entries with no transaction tag are given the expanded standalone transaction tag.
            return MakeParameterList(message, Expander.ExpandTokenisedString(TokenisedStrings.AUDIT_TRANSACTION_STANDALONE));
        }

        /// <summary>
        /// Makes an entry to be used as an item in a length value string container.
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="valueType"></param>
        /// <param name="valueValue"></param>
        /// <returns></returns>
        public static List<object> MakeValue(string valueName, UInt32 valueType, string valueValue)
        {
            // Each entry is ordered as name, type, value; the type should be one of the ValueType
            // codes.
            return new List<object> {valueName, valueType, valueValue};
        }

        /// <summary>
        /// Makes the setup parameters for the audit service, with a log path built from the application and the current user.
        /// </summary>
        /// <param name="checksumWanted"></param>
        /// <param name="autoRollover"></param>
        /// <param name="thisIsAServerLog"></param>
        /// <returns></returns>
        public static List<object> SetupParameters(bool checksumWanted, bool autoRollover, bool thisIsAServerLog, ApplicationInfo applicationInfo)
        {
            // The order of these values is the order the setup command reads them in; the log path
            // must come fourth.
            List<object> parameters = new List<object> {checksumWanted, autoRollover, thisIsAServerLog};

            string reason;
            // The reason output is not inspected, so if no user item is returned the next line
            // fails on a null reference.
            ADItem me = ADCoreProvider.ADItemForCurrentUser(out reason);

            // The path ends with a separator. For example, the title and version, then "\", then
            // "Name (DOMAIN)", then "\".
            parameters.Add(applicationInfo.TitleAndVersion + "\\" + String.Format("{0} ({1})", me.Name, me.DomainName) + "\\");

            return parameters;

        }
        public static List<object> SetupParameters(bool checksumWanted, ApplicationInfo applicationInfo, IServerCommunicator serverCommunicator)
        {
            // The rollover and server-log flags are always false here. The path is the
            // communicator's prefix, then "_", then the title and version, then a trailing "\".
            return new List<object> {checksumWanted, false, false, serverCommunicator.AuditPathPrefix + "_" + applicationInfo.TitleAndVersion + "\\" };
        }
        public static string Name
        {
            get { return "Auditing Service"; }
        }
        /// <summary>
        /// This command ID is sent to the auditing service and must match the service's own
        /// numbering.
        /// </summary>
        public static UInt32 CommandAudit
        {
            get
            {
                return 2;
            }
        }

        public static UInt32 CommandSetup
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Codes 0 to 4 are basic value types; codes from 1000 up name specific settings. These are
        /// public static fields, not constants, so any caller can change them.
        /// </summary>
        public class ValueType
        {
            public static UInt32 Integer = 0;
            public static UInt32 DateTime = 1;
            public static UInt32 Boolean = 2;
            public static UInt32 Str = 3;
            public static UInt32 Str_Tab_Delimited = 4;

            public static UInt32 PortNumber = 1000;
            public static UInt32 ADSFlag = 1001;
            public static UInt32 ServicePluginInfoList = 1002;
            public static UInt32 PermissionsSettingFilePath = 1003;
            public static UInt32 PermissionIterationIndex = 1004;
            public static UInt32 PermissionRefusalRecord = 1005;
            public static UInt32 PermissionTest = 1006;
            public static UInt32 AuditLogFilePath = 1007;
        }
        public class ValueName
        {
            /// <summary>
            /// Each name is expanded from its token on every read, so the value follows the current
            /// token expansion.
            /// </summary>
            public static string AuditLogValidationTest { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_AUDIT_LOG_VALIDATION_TEST); } }
            public static string AuditLogFilePath { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_AUDIT_LOG_FILEPATH); } }
            public static string Result { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_RESULTS); } }
            public static string DateTime { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_DATETIME); } }
            public static string PortNumber { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_PORT_NUMBER); } }
            public static string ADSFlag { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_ADS_FLAG); } }
            public static string ServicePluginInfoList { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_SERVICEPLUGININFOLIST); } }
            public static string PermissionsSettingFilePath { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_PERMISSIONSETTINGSFILEPATH); } }
            public static string PermissionIterationIndex { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_PERMISSION_ITERATION_INDEX); } }
            public static string PermissionRefusalRecord { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_PERMISSION_REFUSAL_RECORD); } }
            public static string PermissionTest { get { return Expander.ExpandTokenisedString(TokenisedStrings.NAME_PERMISSION_TEST); } }
        }

    }
}
