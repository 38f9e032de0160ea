//------------------------------------------------------------------------------
// User settings of the SQL program, read and written through Settings.Default and stored in
// user.config by ApplicationSettingsBase.
//------------------------------------------------------------------------------

namespace Valnenix.PowerControls.Sql.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RunWizardOnStartUp {
            get {
                return ((bool)(this["RunWizardOnStartUp"]));
            }
            set {
                this["RunWizardOnStartUp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowWarningNoLogsSpecified {
            get {
                return ((bool)(this["ShowWarningNoLogsSpecified"]));
            }
            set {
                this["ShowWarningNoLogsSpecified"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CheckForDuplicates {
            get {
                return ((bool)(this["CheckForDuplicates"]));
            }
            set {
                this["CheckForDuplicates"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowWarningReferentialIntegrity {
            get {
                return ((bool)(this["ShowWarningReferentialIntegrity"]));
            }
            set {
                this["ShowWarningReferentialIntegrity"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowToolBar {
            get {
                return ((bool)(this["ShowToolBar"]));
            }
            set {
                this["ShowToolBar"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowStatusBar {
            get {
                return ((bool)(this["ShowStatusBar"]));
            }
            set {
                this["ShowStatusBar"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PlayLogsForBAK {
            get {
                return ((bool)(this["PlayLogsForBAK"]));
            }
            set {
                this["PlayLogsForBAK"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ValidateMdfFileSet {
            get {
                return ((bool)(this["ValidateMdfFileSet"]));
            }
            set {
                this["ValidateMdfFileSet"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SqlConnectToSingleDatabase {
            get {
                return ((bool)(this["SqlConnectToSingleDatabase"]));
            }
            set {
                this["SqlConnectToSingleDatabase"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int MainFormWindowLocationX {
            get {
                return ((int)(this["MainFormWindowLocationX"]));
            }
            set {
                this["MainFormWindowLocationX"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int MainFormWindowLocationY {
            get {
                return ((int)(this["MainFormWindowLocationY"]));
            }
            set {
                this["MainFormWindowLocationY"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public int MainFormWindowWidth {
            get {
                return ((int)(this["MainFormWindowWidth"]));
            }
            set {
                this["MainFormWindowWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("740")]
        public int MainFormWindowHeight {
            get {
                return ((int)(this["MainFormWindowHeight"]));
            }
            set {
                this["MainFormWindowHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MainFormWindowState {
            get {
                return ((int)(this["MainFormWindowState"]));
            }
            set {
                this["MainFormWindowState"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("330")]
        public int SourceTargetSplitContainerHeight {
            get {
                return ((int)(this["SourceTargetSplitContainerHeight"]));
            }
            set {
                this["SourceTargetSplitContainerHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        public int TargetSplitContainerWidth {
            get {
                return ((int)(this["TargetSplitContainerWidth"]));
            }
            set {
                this["TargetSplitContainerWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        public int SourceSplitContainerWidth {
            get {
                return ((int)(this["SourceSplitContainerWidth"]));
            }
            set {
                this["SourceSplitContainerWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("560")]
        public int ProcessDialogWidth {
            get {
                return ((int)(this["ProcessDialogWidth"]));
            }
            set {
                this["ProcessDialogWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("420")]
        public int ProcessDialogHeight {
            get {
                return ((int)(this["ProcessDialogHeight"]));
            }
            set {
                this["ProcessDialogHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SqlAuthenticationType {
            get {
                return ((int)(this["SqlAuthenticationType"]));
            }
            set {
                this["SqlAuthenticationType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TempPath {
            get {
                return ((string)(this["TempPath"]));
            }
            set {
                this["TempPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastSavedProgressReportDirectory {
            get {
                return ((string)(this["LastSavedProgressReportDirectory"]));
            }
            set {
                this["LastSavedProgressReportDirectory"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastSourceFileDirectory {
            get {
                return ((string)(this["LastSourceFileDirectory"]));
            }
            set {
                this["LastSourceFileDirectory"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0|1000|5000")]
        public string RetryTimes {
            get {
                return ((string)(this["RetryTimes"]));
            }
            set {
                this["RetryTimes"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SqlDatabaseName {
            get {
                return ((string)(this["SqlDatabaseName"]));
            }
            set {
                this["SqlDatabaseName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection TempFileHistory {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["TempFileHistory"]));
            }
            set {
                this["TempFileHistory"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection SourceFolderHistory {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SourceFolderHistory"]));
            }
            set {
                this["SourceFolderHistory"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection SqlServerName {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SqlServerName"]));
            }
            set {
                this["SqlServerName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection SqlAuthenticationUserName {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SqlAuthenticationUserName"]));
            }
            set {
                this["SqlAuthenticationUserName"] = value;
            }
        }
    }
}
