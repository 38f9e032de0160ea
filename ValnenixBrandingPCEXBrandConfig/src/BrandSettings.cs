namespace Valnenix.Branding.PCEXBrandConfig
{
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pcExBrandConfig")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pcExBrandConfig", IsNullable=false)]
    public class BrandConfiguration {
        
        private BrandConfigurationTexts textsField;
        
        private BrandConfigurationFeatures featuresField;
        
        private BrandConfigurationNumericParameters numericParametersField;
        
        /// <remarks/>
        public BrandConfigurationTexts Texts {
            get {
                return this.textsField;
            }
            set {
                this.textsField = value;
            }
        }
        
        /// <remarks/>
        public BrandConfigurationFeatures Features {
            get {
                return this.featuresField;
            }
            set {
                this.featuresField = value;
            }
        }
        
        /// <remarks/>
        public BrandConfigurationNumericParameters NumericParameters {
            get {
                return this.numericParametersField;
            }
            set {
                this.numericParametersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pcExBrandConfig")]
    public class BrandConfigurationTexts {
        
        private string iDS_BRAND_ABOUTField;
        
        private string iDS_BRAND_ABOUT_VERSION_WITH_KEYField;
        
        private string iDS_BRAND_ADMIN_SERVER_CONN_PROG_DLL_NAMEField;
        
        private string iDS_BRAND_ADMINSERVER_CAM_COM_GUIDField;
        
        private string iDS_BRAND_AGENTNOTAVAILABLEGENERALField;
        
        private string iDS_BRAND_SEARCH_ENGINE_COPYRIGHTField;
        
        private string iDS_BRAND_EXPORT_ERROR_FREE_VERSIONField;
        
        private string iDS_BRAND_HYPERField;
        
        private string iDS_MAIL_HYPERField;
        
        private string iDS_BRAND_MORE_LICENCING_INFO_POWERCONTROLS_APPLICATION_ADMINISTRATORField;
        
        private string iDS_BRAND_OST_FILENAMEField;
        
        private string iDS_BRAND_STATUS_NONOEMField;
        
        private string iDS_BRAND_STATUS_NONOEM_ASCIIField;
        
        private string iDS_BRAND_STATUS_NONOEM_CAPTIONField;
        
        private string iDS_BRAND_TEMP_DIR_FOLDERField;

        private string iDS_RESOURCE_STRING_ABOVE_7FFFField;

        private string iDS_TOKEN_COMPANY_NAMEField;
        
        private string iDS_TOKEN_KOAS_NAME_LONGField;
        
        private string iDS_TOKEN_KOAS_NAME_SHORTField;

        private string iDS_TOKEN_MORE_LICENCING_INFOField;
        
        private string iDS_TOKEN_PC_EXECUTABLE_NAMEField;
        
        private string iDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAMEField;
        
        private string iDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAME_ASCIIField;
        
        private string iDS_TOKEN_PC_PRODUCT_NAMEField;
        
        private string iDS_TOKEN_PC_TARGET_APPLICATION_DISTINGUISHERField;
        
        private string iDS_TOKEN_PC_PRODUCT_NAME_ASCIIField;
        
        private string iDS_TOKEN_REGISTRY_COMPANY_NAMEField;

        private string iDS_TOKEN_REGISTRY_PC_PRODUCT_NAMEField;

        private string iDS_ENFORCEMENT_ENCRYPTION_KEYField;
        
        private string iDS_ENFORCEMENT_ENCRYPTION_VALUEField;
        
        private string iDS_MAIN_WINDOWS_CLASS_NAMEField;
        
        private string iDS_TOKEN_WEB_CONTENT_HELP_MENU_ITEMField;

        private string iDS_TOKEN_VENDOR_PAGE_HELP_MENU_ITEMField;
        
        private string iDS_TOKEN_PRODUCT_PAGE_HELP_MENU_ITEMField;

        private string iDS_TOKEN_PRODUCT_PAGE_STATUS_BAR_TEXTField;
        
        private string iDS_TOKEN_VENDOR_PAGE_STATUS_BAR_TEXTField;
        
        private string iDS_PRODUCT_VERSION_NUMBERField;
        
        private string iDS_TOKEN_APPROACHING_MAILBOX_CAPACITY_LIMIT_WARNINGField;
        
        private string iDS_TOKEN_MAILBOX_CAPACITY_LIMIT_EXCEEDED_WARNINGField;
        
        private string iDS_TOKEN_GRACE_PERIOD_EXCEEDED_MESSAGEField;
        
        private string iDS_TOKEN_SUPPORT_DIALOG_MESSAGEField;
        
        private string iDS_LICENSE_NOT_INSTALLED_TITLEField;
        
        private string iDS_DEFAULT_LICENSE_ERRORField;
        
        /// <remarks/>
        public string IDS_BRAND_ABOUT {
            get {
                return this.iDS_BRAND_ABOUTField;
            }
            set {
                this.iDS_BRAND_ABOUTField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_ABOUT_VERSION_WITH_KEY {
            get {
                return this.iDS_BRAND_ABOUT_VERSION_WITH_KEYField;
            }
            set {
                this.iDS_BRAND_ABOUT_VERSION_WITH_KEYField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_ADMIN_SERVER_CONN_PROG_DLL_NAME {
            get {
                return this.iDS_BRAND_ADMIN_SERVER_CONN_PROG_DLL_NAMEField;
            }
            set {
                this.iDS_BRAND_ADMIN_SERVER_CONN_PROG_DLL_NAMEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_ADMINSERVER_CAM_COM_GUID {
            get {
                return this.iDS_BRAND_ADMINSERVER_CAM_COM_GUIDField;
            }
            set {
                this.iDS_BRAND_ADMINSERVER_CAM_COM_GUIDField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_AGENTNOTAVAILABLEGENERAL {
            get {
                return this.iDS_BRAND_AGENTNOTAVAILABLEGENERALField;
            }
            set {
                this.iDS_BRAND_AGENTNOTAVAILABLEGENERALField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_SEARCH_ENGINE_COPYRIGHT {
            get {
                return this.iDS_BRAND_SEARCH_ENGINE_COPYRIGHTField;
            }
            set {
                this.iDS_BRAND_SEARCH_ENGINE_COPYRIGHTField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_EXPORT_ERROR_FREE_VERSION {
            get {
                return this.iDS_BRAND_EXPORT_ERROR_FREE_VERSIONField;
            }
            set {
                this.iDS_BRAND_EXPORT_ERROR_FREE_VERSIONField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_HYPER {
            get {
                return this.iDS_BRAND_HYPERField;
            }
            set {
                this.iDS_BRAND_HYPERField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_MAIL_HYPER {
            get {
                return this.iDS_MAIL_HYPERField;
            }
            set {
                this.iDS_MAIL_HYPERField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_MORE_LICENCING_INFO_POWERCONTROLS_APPLICATION_ADMINISTRATOR {
            get {
                return this.iDS_BRAND_MORE_LICENCING_INFO_POWERCONTROLS_APPLICATION_ADMINISTRATORField;
            }
            set {
                this.iDS_BRAND_MORE_LICENCING_INFO_POWERCONTROLS_APPLICATION_ADMINISTRATORField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_OST_FILENAME {
            get {
                return this.iDS_BRAND_OST_FILENAMEField;
            }
            set {
                this.iDS_BRAND_OST_FILENAMEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_STATUS_NONOEM {
            get {
                return this.iDS_BRAND_STATUS_NONOEMField;
            }
            set {
                this.iDS_BRAND_STATUS_NONOEMField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_STATUS_NONOEM_ASCII {
            get {
                return this.iDS_BRAND_STATUS_NONOEM_ASCIIField;
            }
            set {
                this.iDS_BRAND_STATUS_NONOEM_ASCIIField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_BRAND_STATUS_NONOEM_CAPTION {
            get {
                return this.iDS_BRAND_STATUS_NONOEM_CAPTIONField;
            }
            set {
                this.iDS_BRAND_STATUS_NONOEM_CAPTIONField = value;
            }
        }

        /// <remarks/>
        public string IDS_BRAND_TEMP_DIR_FOLDER {
            get {
                return this.iDS_BRAND_TEMP_DIR_FOLDERField;
            }
            set {
                this.iDS_BRAND_TEMP_DIR_FOLDERField = value;
            }
        }

        /// <remarks/>
        public string IDS_RESOURCE_STRING_ABOVE_7FFF {
            get {
                return this.iDS_RESOURCE_STRING_ABOVE_7FFFField;
            }
            set {
                this.iDS_RESOURCE_STRING_ABOVE_7FFFField = value;
            }
        }

        /// <remarks/>
        public string IDS_TOKEN_COMPANY_NAME {
            get {
                return this.iDS_TOKEN_COMPANY_NAMEField;
            }
            set {
                this.iDS_TOKEN_COMPANY_NAMEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_KOAS_NAME_LONG {
            get {
                return this.iDS_TOKEN_KOAS_NAME_LONGField;
            }
            set {
                this.iDS_TOKEN_KOAS_NAME_LONGField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_KOAS_NAME_SHORT {
            get {
                return this.iDS_TOKEN_KOAS_NAME_SHORTField;
            }
            set {
                this.iDS_TOKEN_KOAS_NAME_SHORTField = value;
            }
        }

        /// <remarks/>
        public string IDS_TOKEN_MORE_LICENCING_INFO {
            get {
                return this.iDS_TOKEN_MORE_LICENCING_INFOField;
            }
            set {
                this.iDS_TOKEN_MORE_LICENCING_INFOField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_PC_EXECUTABLE_NAME {
            get {
                return this.iDS_TOKEN_PC_EXECUTABLE_NAMEField;
            }
            set {
                this.iDS_TOKEN_PC_EXECUTABLE_NAMEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAME {
            get {
                return this.iDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAMEField;
            }
            set {
                this.iDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAMEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAME_ASCII {
            get {
                return this.iDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAME_ASCIIField;
            }
            set {
                this.iDS_TOKEN_PC_FOR_EXCHANGE_AGENT_NAME_ASCIIField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_PC_PRODUCT_NAME {
            get {
                return this.iDS_TOKEN_PC_PRODUCT_NAMEField;
            }
            set {
                this.iDS_TOKEN_PC_PRODUCT_NAMEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_PC_TARGET_APPLICATION_DISTINGUISHER {
            get {
                return this.iDS_TOKEN_PC_TARGET_APPLICATION_DISTINGUISHERField;
            }
            set {
                this.iDS_TOKEN_PC_TARGET_APPLICATION_DISTINGUISHERField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_PC_PRODUCT_NAME_ASCII {
            get {
                return this.iDS_TOKEN_PC_PRODUCT_NAME_ASCIIField;
            }
            set {
                this.iDS_TOKEN_PC_PRODUCT_NAME_ASCIIField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_REGISTRY_COMPANY_NAME {
            get {
                return this.iDS_TOKEN_REGISTRY_COMPANY_NAMEField;
            }
            set {
                this.iDS_TOKEN_REGISTRY_COMPANY_NAMEField = value;
            }
        }

        /// <remarks/>
        public string IDS_TOKEN_REGISTRY_PC_PRODUCT_NAME {
            get {
                return this.iDS_TOKEN_REGISTRY_PC_PRODUCT_NAMEField;
            }
            set {
                this.iDS_TOKEN_REGISTRY_PC_PRODUCT_NAMEField = value;
            }
        }

        /// <remarks/>
        public string IDS_ENFORCEMENT_ENCRYPTION_KEY {
            get {
                return this.iDS_ENFORCEMENT_ENCRYPTION_KEYField;
            }
            set {
                this.iDS_ENFORCEMENT_ENCRYPTION_KEYField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_ENFORCEMENT_ENCRYPTION_VALUE {
            get {
                return this.iDS_ENFORCEMENT_ENCRYPTION_VALUEField;
            }
            set {
                this.iDS_ENFORCEMENT_ENCRYPTION_VALUEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_MAIN_WINDOWS_CLASS_NAME {
            get {
                return this.iDS_MAIN_WINDOWS_CLASS_NAMEField;
            }
            set {
                this.iDS_MAIN_WINDOWS_CLASS_NAMEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_WEB_CONTENT_HELP_MENU_ITEM {
            get {
                return this.iDS_TOKEN_WEB_CONTENT_HELP_MENU_ITEMField;
            }
            set {
                this.iDS_TOKEN_WEB_CONTENT_HELP_MENU_ITEMField = value;
            }
        }

        /// <remarks/>
        public string IDS_TOKEN_VENDOR_PAGE_HELP_MENU_ITEM {
            get {
                return this.iDS_TOKEN_VENDOR_PAGE_HELP_MENU_ITEMField;
            }
            set {
                this.iDS_TOKEN_VENDOR_PAGE_HELP_MENU_ITEMField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_PRODUCT_PAGE_HELP_MENU_ITEM {
            get {
                return this.iDS_TOKEN_PRODUCT_PAGE_HELP_MENU_ITEMField;
            }
            set {
                this.iDS_TOKEN_PRODUCT_PAGE_HELP_MENU_ITEMField = value;
            }
        }

        /// <remarks/>
        public string IDS_TOKEN_PRODUCT_PAGE_STATUS_BAR_TEXT {
            get {
                return this.iDS_TOKEN_PRODUCT_PAGE_STATUS_BAR_TEXTField;
            }
            set {
                this.iDS_TOKEN_PRODUCT_PAGE_STATUS_BAR_TEXTField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_VENDOR_PAGE_STATUS_BAR_TEXT {
            get {
                return this.iDS_TOKEN_VENDOR_PAGE_STATUS_BAR_TEXTField;
            }
            set {
                this.iDS_TOKEN_VENDOR_PAGE_STATUS_BAR_TEXTField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_PRODUCT_VERSION_NUMBER {
            get {
                return this.iDS_PRODUCT_VERSION_NUMBERField;
            }
            set {
                this.iDS_PRODUCT_VERSION_NUMBERField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_APPROACHING_MAILBOX_CAPACITY_LIMIT_WARNING {
            get {
                return this.iDS_TOKEN_APPROACHING_MAILBOX_CAPACITY_LIMIT_WARNINGField;
            }
            set {
                this.iDS_TOKEN_APPROACHING_MAILBOX_CAPACITY_LIMIT_WARNINGField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_MAILBOX_CAPACITY_LIMIT_EXCEEDED_WARNING {
            get {
                return this.iDS_TOKEN_MAILBOX_CAPACITY_LIMIT_EXCEEDED_WARNINGField;
            }
            set {
                this.iDS_TOKEN_MAILBOX_CAPACITY_LIMIT_EXCEEDED_WARNINGField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_GRACE_PERIOD_EXCEEDED_MESSAGE {
            get {
                return this.iDS_TOKEN_GRACE_PERIOD_EXCEEDED_MESSAGEField;
            }
            set {
                this.iDS_TOKEN_GRACE_PERIOD_EXCEEDED_MESSAGEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_TOKEN_SUPPORT_DIALOG_MESSAGE {
            get {
                return this.iDS_TOKEN_SUPPORT_DIALOG_MESSAGEField;
            }
            set {
                this.iDS_TOKEN_SUPPORT_DIALOG_MESSAGEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_LICENSE_NOT_INSTALLED_TITLE {
            get {
                return this.iDS_LICENSE_NOT_INSTALLED_TITLEField;
            }
            set {
                this.iDS_LICENSE_NOT_INSTALLED_TITLEField = value;
            }
        }
        
        /// <remarks/>
        public string IDS_DEFAULT_LICENSE_ERROR {
            get {
                return this.iDS_DEFAULT_LICENSE_ERRORField;
            }
            set {
                this.iDS_DEFAULT_LICENSE_ERRORField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pcExBrandConfig")]
    public class BrandConfigurationFeatures {
        
        private bool enforcementForMailBoxField;
        
        private bool enforcementForExchangeServerField;
        
        private bool enforcementForHardwareKeySubscriptionField;
        
        private bool enforcementForSoftwareKeySubscriptionLicenseField;
        
        private bool enforcementForSoftwareKeySubscriptionRegistryField;
        
        private bool enforcementForSharePointDatabaseField;
        
        private bool enforcementForHardwareClsField;
        
        private bool enforcementForSeatField;
        
        private bool enforcementForQuotaExchangeServerField;
        
        private bool enforcementForQuotaSharePointDatabaseField;
        
        private bool enforcementForTerabyteField;
        
        private bool enableHelpProductPageField;
        
        private bool enableHelpVendorPageField;
        
        private bool enableHelpAdministrativeServicesField;
        
        private bool displayHardwareKeyIDField;
        
        private bool enableLicenseOEMPathValidationField;
        
        private bool displayMailboxCapacityLimitMessagesField;
        
        private bool displayContactInfoField;

        private bool usingSnapshotManagerIsAllowedField;

        private bool enableCASField;
        
        /// <remarks/>
        public bool EnforcementForMailBox {
            get {
                return this.enforcementForMailBoxField;
            }
            set {
                this.enforcementForMailBoxField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForExchangeServer {
            get {
                return this.enforcementForExchangeServerField;
            }
            set {
                this.enforcementForExchangeServerField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForHardwareKeySubscription {
            get {
                return this.enforcementForHardwareKeySubscriptionField;
            }
            set {
                this.enforcementForHardwareKeySubscriptionField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForSoftwareKeySubscriptionLicense {
            get {
                return this.enforcementForSoftwareKeySubscriptionLicenseField;
            }
            set {
                this.enforcementForSoftwareKeySubscriptionLicenseField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForSoftwareKeySubscriptionRegistry {
            get {
                return this.enforcementForSoftwareKeySubscriptionRegistryField;
            }
            set {
                this.enforcementForSoftwareKeySubscriptionRegistryField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForSharePointDatabase {
            get {
                return this.enforcementForSharePointDatabaseField;
            }
            set {
                this.enforcementForSharePointDatabaseField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForHardwareCls {
            get {
                return this.enforcementForHardwareClsField;
            }
            set {
                this.enforcementForHardwareClsField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForSeat {
            get {
                return this.enforcementForSeatField;
            }
            set {
                this.enforcementForSeatField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForQuotaExchangeServer {
            get {
                return this.enforcementForQuotaExchangeServerField;
            }
            set {
                this.enforcementForQuotaExchangeServerField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForQuotaSharePointDatabase {
            get {
                return this.enforcementForQuotaSharePointDatabaseField;
            }
            set {
                this.enforcementForQuotaSharePointDatabaseField = value;
            }
        }
        
        /// <remarks/>
        public bool EnforcementForTerabyte {
            get {
                return this.enforcementForTerabyteField;
            }
            set {
                this.enforcementForTerabyteField = value;
            }
        }
        
        /// <remarks/>
        public bool EnableHelpProductPage {
            get {
                return this.enableHelpProductPageField;
            }
            set {
                this.enableHelpProductPageField = value;
            }
        }
        
        /// <remarks/>
        public bool EnableHelpVendorPage {
            get {
                return this.enableHelpVendorPageField;
            }
            set {
                this.enableHelpVendorPageField = value;
            }
        }
        
        /// <remarks/>
        public bool EnableHelpAdministrativeServices {
            get {
                return this.enableHelpAdministrativeServicesField;
            }
            set {
                this.enableHelpAdministrativeServicesField = value;
            }
        }
        
        /// <remarks/>
        public bool DisplayHardwareKeyID {
            get {
                return this.displayHardwareKeyIDField;
            }
            set {
                this.displayHardwareKeyIDField = value;
            }
        }
        
        /// <remarks/>
        public bool EnableLicenseOEMPathValidation {
            get {
                return this.enableLicenseOEMPathValidationField;
            }
            set {
                this.enableLicenseOEMPathValidationField = value;
            }
        }
        
        /// <remarks/>
        public bool DisplayMailboxCapacityLimitMessages {
            get {
                return this.displayMailboxCapacityLimitMessagesField;
            }
            set {
                this.displayMailboxCapacityLimitMessagesField = value;
            }
        }
        
        /// <remarks/>
        public bool DisplayContactInfo {
            get {
                return this.displayContactInfoField;
            }
            set {
                this.displayContactInfoField = value;
            }
        }

        /// <remarks/>
        public bool UsingSnapshotManagerIsAllowed {
            get {
                return this.usingSnapshotManagerIsAllowedField;
            }
            set {
                this.usingSnapshotManagerIsAllowedField = value;
            }
        }

        /// <remarks/>
        public bool EnableCAS {
            get {
                return this.enableCASField;
            }
            set {
                this.enableCASField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pcExBrandConfig")]
    public class BrandConfigurationNumericParameters {
        
        private double mailboxCapacityLimitFirstLevelPercentageField;
        
        private double mailboxCapacityLimitSecondLevelPercentageField;
        
        /// <remarks/>
        public double MailboxCapacityLimitFirstLevelPercentage {
            get {
                return this.mailboxCapacityLimitFirstLevelPercentageField;
            }
            set {
                this.mailboxCapacityLimitFirstLevelPercentageField = value;
            }
        }
        
        /// <remarks/>
        public double MailboxCapacityLimitSecondLevelPercentage {
            get {
                return this.mailboxCapacityLimitSecondLevelPercentageField;
            }
            set {
                this.mailboxCapacityLimitSecondLevelPercentageField = value;
            }
        }
    }
}
