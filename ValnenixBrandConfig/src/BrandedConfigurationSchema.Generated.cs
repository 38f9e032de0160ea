/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:clmBrandConfig")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="urn:clmBrandConfig", IsNullable=false)]
public partial class BrandConfiguration {
    
    private BrandConfigurationTexts textsField;
    
    private string oEMLoggerTypeField;

    private string oEMLicenseCheckToApplyField;

    private RegistryInfoForProduct[] oemCheckViaDllSpecifiedInRegistryField;

    private BrandConfigurationAgents agentsField;

    private BrandConfigurationFeatures featuresField;
    
    public BrandConfiguration() {
        this.oEMLoggerTypeField = "Valnenix.BrandSpecificServices.NullOemLogger";
    }
    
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
    [System.ComponentModel.DefaultValueAttribute("Valnenix.BrandSpecificServices.NullOemLogger")]
    public string OEMLoggerType {
        get {
            return this.oEMLoggerTypeField;
        }
        set {
            this.oEMLoggerTypeField = value;
        }
    }
    
    /// <remarks/>
    public string OEMLicenseCheckToApply {
        get {
            return this.oEMLicenseCheckToApplyField;
        }
        set {
            this.oEMLicenseCheckToApplyField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public RegistryInfoForProduct[] OemCheckViaDllSpecifiedInRegistry {
        get {
            return this.oemCheckViaDllSpecifiedInRegistryField;
        }
        set {
            this.oemCheckViaDllSpecifiedInRegistryField = value;
        }
    }
    
    /// <remarks/>
    public BrandConfigurationAgents Agents {
        get {
            return this.agentsField;
        }
        set {
            this.agentsField = value;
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
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:clmBrandConfig")]
public partial class BrandConfigurationTexts {
    
    private string iDS_BRAND_ACCESS_DENIEDField;

    private string iDS_BRAND_COMPAT_STRINGVField;
    
    private string iDS_BRAND_CURRENTBRANDField;
    
    private string iDS_BRAND_OAS_CONNECT_PROGRESS_DLLField;

    private string iDS_BRAND_LIC_INFO_PCEX_AGENTSField;

    private string iDS_BRAND_LIC_INFO_PCSP_AGENTSField;

    private string iDS_BRAND_LIC_INFO_PCSQL_AGENTSField;

    private string iDS_BRAND_OEMCHECK_FAIL_SPECIFIC_REASON_CODEField;
    
    private string iDS_TOKEN_MORE_LICENCING_INFOField;
    
    private string iDS_TOKEN_PC_PRODUCT_NAMEField;
    
    private string iDS_TOKEN_REGISTRY_COMPANY_NAMEField;
    
    private string iDS_TOKEN_REGISTRY_PC_PRODUCT_NAMEField;
    
    private string iDS_PRIVACY_POLICY_TEXTField;
    
    private string iDS_TOKEN_SHORT_PRODUCT_NAMEField;
    
    private string iDS_TOKEN_LICENSING_HELP_PATHField;

    /// <remarks/>
    public string IDS_BRAND_ACCESS_DENIED {
        get {
            return this.iDS_BRAND_ACCESS_DENIEDField;
        }
        set {
            this.iDS_BRAND_ACCESS_DENIEDField = value;
        }
    }

    /// <remarks/>
    public string IDS_BRAND_COMPAT_STRINGV {
        get {
            return this.iDS_BRAND_COMPAT_STRINGVField;
        }
        set {
            this.iDS_BRAND_COMPAT_STRINGVField = value;
        }
    }

    /// <remarks/>
    public string IDS_BRAND_CURRENTBRAND {
        get {
            return this.iDS_BRAND_CURRENTBRANDField;
        }
        set {
            this.iDS_BRAND_CURRENTBRANDField = value;
        }
    }

    /// <remarks/>
    public string IDS_BRAND_OAS_CONNECT_PROGRESS_DLL {
        get {
            return this.iDS_BRAND_OAS_CONNECT_PROGRESS_DLLField;
        }
        set {
            this.iDS_BRAND_OAS_CONNECT_PROGRESS_DLLField = value;
        }
    }

    /// <remarks/>
    public string IDS_BRAND_LIC_INFO_PCEX_AGENTS {
        get {
            return this.iDS_BRAND_LIC_INFO_PCEX_AGENTSField;
        }
        set {
            this.iDS_BRAND_LIC_INFO_PCEX_AGENTSField = value;
        }
    }

    /// <remarks/>
    public string IDS_BRAND_LIC_INFO_PCSP_AGENTS {
        get {
            return this.iDS_BRAND_LIC_INFO_PCSP_AGENTSField;
        }
        set {
            this.iDS_BRAND_LIC_INFO_PCSP_AGENTSField = value;
        }
    }

    /// <remarks/>
    public string IDS_BRAND_LIC_INFO_PCSQL_AGENTS {
        get {
            return this.iDS_BRAND_LIC_INFO_PCSQL_AGENTSField;
        }
        set {
            this.iDS_BRAND_LIC_INFO_PCSQL_AGENTSField = value;
        }
    }

    /// <remarks/>
    public string IDS_BRAND_OEMCHECK_FAIL_SPECIFIC_REASON_CODE {
        get {
            return this.iDS_BRAND_OEMCHECK_FAIL_SPECIFIC_REASON_CODEField;
        }
        set {
            this.iDS_BRAND_OEMCHECK_FAIL_SPECIFIC_REASON_CODEField = value;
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
    public string IDS_TOKEN_PC_PRODUCT_NAME {
        get {
            return this.iDS_TOKEN_PC_PRODUCT_NAMEField;
        }
        set {
            this.iDS_TOKEN_PC_PRODUCT_NAMEField = value;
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
    public string IDS_PRIVACY_POLICY_TEXT {
        get {
            return this.iDS_PRIVACY_POLICY_TEXTField;
        }
        set {
            this.iDS_PRIVACY_POLICY_TEXTField = value;
        }
    }
    
    /// <remarks/>
    public string IDS_TOKEN_SHORT_PRODUCT_NAME {
        get {
            return this.iDS_TOKEN_SHORT_PRODUCT_NAMEField;
        }
        set {
            this.iDS_TOKEN_SHORT_PRODUCT_NAMEField = value;
        }
    }
    
    /// <remarks/>
    public string IDS_TOKEN_LICENSING_HELP_PATH {
        get {
            return this.iDS_TOKEN_LICENSING_HELP_PATHField;
        }
        set {
            this.iDS_TOKEN_LICENSING_HELP_PATHField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:clmBrandConfig")]
public partial class RegKeyDllInformationType {
    
    private string regKeyDllNameValueField;

    private bool for64BitClientField;

    private string functionNameInDllField;

    /// <remarks/>
    public string RegKeyDllNameValue {
        get {
            return this.regKeyDllNameValueField;
        }
        set {
            this.regKeyDllNameValueField = value;
        }
    }

    /// <remarks/>
    public bool For64BitClient {
        get {
            return this.for64BitClientField;
        }
        set {
            this.for64BitClientField = value;
        }
    }

    /// <remarks/>
    public string FunctionNameInDll {
        get {
            return this.functionNameInDllField;
        }
        set {
            this.functionNameInDllField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:clmBrandConfig")]
public partial class RegKeyDllPathInformation {
    
    private string regKeyDllPathValueField;
    
    private RegKeyDllInformationType regKeyDllInformationField;
    
    /// <remarks/>
    public string RegKeyDllPathValue {
        get {
            return this.regKeyDllPathValueField;
        }
        set {
            this.regKeyDllPathValueField = value;
        }
    }
    
    /// <remarks/>
    public RegKeyDllInformationType RegKeyDllInformation {
        get {
            return this.regKeyDllInformationField;
        }
        set {
            this.regKeyDllInformationField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:clmBrandConfig")]
public partial class RegistryInfoForProduct {
    
    private string productNameField;

    private string regKeyProductField;

    private RegKeyDllPathInformation[] regKeyDllPathInformationField;

    /// <remarks/>
    public string ProductName {
        get {
            return this.productNameField;
        }
        set {
            this.productNameField = value;
        }
    }

    /// <remarks/>
    public string RegKeyProduct {
        get {
            return this.regKeyProductField;
        }
        set {
            this.regKeyProductField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("RegKeyDllPathInformation")]
    public RegKeyDllPathInformation[] RegKeyDllPathInformation {
        get {
            return this.regKeyDllPathInformationField;
        }
        set {
            this.regKeyDllPathInformationField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:clmBrandConfig")]
public partial class BrandConfigurationAgents {
    
    private string sTR_AGENT_ENABLED_PREFIXField;

    private string sTR_AGENT_INACTIVE_PREFIXField;
    
    private string sTR_AGENT_LETTERSField;
    
    private string sTR_AGENT_NAME_ADMINISTRATIVE_SERVICEField;
    
    private string sTR_AGENT_NAME_ADVANCED_SEARCH_EXField;
    
    private string sTR_AGENT_NAME_ADVANCED_SEARCH_SPField;
    
    private string sTR_AGENT_NAME_ARCHIVE_MAILBOXESField;
    
    private string sTR_AGENT_NAME_ARCSERVEField;
    
    private string sTR_AGENT_NAME_BACKUPEXECField;
    
    private string sTR_AGENT_NAME_COMMVAULTField;
    
    private string sTR_AGENT_NAME_CONTENT_ANALYSISField;
    
    private string sTR_AGENT_NAME_EMCField;
    
    private string sTR_AGENT_NAME_HPField;
    
    private string sTR_AGENT_NAME_METALOGIXField;
    
    private string sTR_AGENT_NAME_NETBACKUPField;
    
    private string sTR_AGENT_NAME_NTBACKUPField;
    
    private string sTR_AGENT_NAME_PST_SOURCEField;
    
    private string sTR_AGENT_NAME_PUBLIC_FOLDERSField;
    
    private string sTR_AGENT_NAME_STORSIMPLEField;
    
    private string sTR_AGENT_NAME_TIVOLIField;
    
    private string sTR_AGENT_NAME_ULTRABACField;
    
    private string sTR_AGENT_NAME_UMBRELLA_EXCHANGEField;
    
    private string sTR_AGENT_NAME_UMBRELLA_SHAREPOINTField;
    
    private string sTR_AGENT_NAME_UMBRELLA_SQLField;
    
    private string sTR_AGENT_NATIVE_BACKUPField;
    
    /// <remarks/>
    public string STR_AGENT_ENABLED_PREFIX {
        get {
            return this.sTR_AGENT_ENABLED_PREFIXField;
        }
        set {
            this.sTR_AGENT_ENABLED_PREFIXField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_INACTIVE_PREFIX {
        get {
            return this.sTR_AGENT_INACTIVE_PREFIXField;
        }
        set {
            this.sTR_AGENT_INACTIVE_PREFIXField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_LETTERS {
        get {
            return this.sTR_AGENT_LETTERSField;
        }
        set {
            this.sTR_AGENT_LETTERSField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_ADMINISTRATIVE_SERVICE {
        get {
            return this.sTR_AGENT_NAME_ADMINISTRATIVE_SERVICEField;
        }
        set {
            this.sTR_AGENT_NAME_ADMINISTRATIVE_SERVICEField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_ADVANCED_SEARCH_EX {
        get {
            return this.sTR_AGENT_NAME_ADVANCED_SEARCH_EXField;
        }
        set {
            this.sTR_AGENT_NAME_ADVANCED_SEARCH_EXField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_ADVANCED_SEARCH_SP {
        get {
            return this.sTR_AGENT_NAME_ADVANCED_SEARCH_SPField;
        }
        set {
            this.sTR_AGENT_NAME_ADVANCED_SEARCH_SPField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_ARCHIVE_MAILBOXES {
        get {
            return this.sTR_AGENT_NAME_ARCHIVE_MAILBOXESField;
        }
        set {
            this.sTR_AGENT_NAME_ARCHIVE_MAILBOXESField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_ARCSERVE {
        get {
            return this.sTR_AGENT_NAME_ARCSERVEField;
        }
        set {
            this.sTR_AGENT_NAME_ARCSERVEField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_BACKUPEXEC {
        get {
            return this.sTR_AGENT_NAME_BACKUPEXECField;
        }
        set {
            this.sTR_AGENT_NAME_BACKUPEXECField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_COMMVAULT {
        get {
            return this.sTR_AGENT_NAME_COMMVAULTField;
        }
        set {
            this.sTR_AGENT_NAME_COMMVAULTField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_CONTENT_ANALYSIS {
        get {
            return this.sTR_AGENT_NAME_CONTENT_ANALYSISField;
        }
        set {
            this.sTR_AGENT_NAME_CONTENT_ANALYSISField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_EMC {
        get {
            return this.sTR_AGENT_NAME_EMCField;
        }
        set {
            this.sTR_AGENT_NAME_EMCField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_HP {
        get {
            return this.sTR_AGENT_NAME_HPField;
        }
        set {
            this.sTR_AGENT_NAME_HPField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_METALOGIX {
        get {
            return this.sTR_AGENT_NAME_METALOGIXField;
        }
        set {
            this.sTR_AGENT_NAME_METALOGIXField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_NETBACKUP {
        get {
            return this.sTR_AGENT_NAME_NETBACKUPField;
        }
        set {
            this.sTR_AGENT_NAME_NETBACKUPField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_NTBACKUP {
        get {
            return this.sTR_AGENT_NAME_NTBACKUPField;
        }
        set {
            this.sTR_AGENT_NAME_NTBACKUPField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_PST_SOURCE {
        get {
            return this.sTR_AGENT_NAME_PST_SOURCEField;
        }
        set {
            this.sTR_AGENT_NAME_PST_SOURCEField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_PUBLIC_FOLDERS {
        get {
            return this.sTR_AGENT_NAME_PUBLIC_FOLDERSField;
        }
        set {
            this.sTR_AGENT_NAME_PUBLIC_FOLDERSField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_STORSIMPLE {
        get {
            return this.sTR_AGENT_NAME_STORSIMPLEField;
        }
        set {
            this.sTR_AGENT_NAME_STORSIMPLEField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_TIVOLI {
        get {
            return this.sTR_AGENT_NAME_TIVOLIField;
        }
        set {
            this.sTR_AGENT_NAME_TIVOLIField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_ULTRABAC {
        get {
            return this.sTR_AGENT_NAME_ULTRABACField;
        }
        set {
            this.sTR_AGENT_NAME_ULTRABACField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_UMBRELLA_EXCHANGE {
        get {
            return this.sTR_AGENT_NAME_UMBRELLA_EXCHANGEField;
        }
        set {
            this.sTR_AGENT_NAME_UMBRELLA_EXCHANGEField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_UMBRELLA_SHAREPOINT {
        get {
            return this.sTR_AGENT_NAME_UMBRELLA_SHAREPOINTField;
        }
        set {
            this.sTR_AGENT_NAME_UMBRELLA_SHAREPOINTField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NAME_UMBRELLA_SQL {
        get {
            return this.sTR_AGENT_NAME_UMBRELLA_SQLField;
        }
        set {
            this.sTR_AGENT_NAME_UMBRELLA_SQLField = value;
        }
    }
    
    /// <remarks/>
    public string STR_AGENT_NATIVE_BACKUP {
        get {
            return this.sTR_AGENT_NATIVE_BACKUPField;
        }
        set {
            this.sTR_AGENT_NATIVE_BACKUPField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:clmBrandConfig")]
public partial class BrandConfigurationFeatures {
    
    private bool showBuyNowButtonField;
    
    private bool showRequestLicenseButtonField;
    
    private bool useLicenseKeyCodeField;
    
    private bool showLocationDropDownField;
    
    /// <remarks/>
    public bool ShowBuyNowButton {
        get {
            return this.showBuyNowButtonField;
        }
        set {
            this.showBuyNowButtonField = value;
        }
    }
    
    /// <remarks/>
    public bool ShowRequestLicenseButton {
        get {
            return this.showRequestLicenseButtonField;
        }
        set {
            this.showRequestLicenseButtonField = value;
        }
    }
    
    /// <remarks/>
    public bool UseLicenseKeyCode {
        get {
            return this.useLicenseKeyCodeField;
        }
        set {
            this.useLicenseKeyCodeField = value;
        }
    }
    
    /// <remarks/>
    public bool ShowLocationDropDown {
        get {
            return this.showLocationDropDownField;
        }
        set {
            this.showLocationDropDownField = value;
        }
    }
}
