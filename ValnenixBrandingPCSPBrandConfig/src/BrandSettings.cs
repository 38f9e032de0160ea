/*
 * XML-serializable types that a brand configuration file is read into. BrandResourceWrapper
 * decrypts SP.dat beside the program, checks it against its schema resource and loads it as a
 * BrandConfiguration. Its Texts and Features feed the text, feature and token providers there.
 */
namespace Valnenix.Branding.PCSPBrandConfig
{
    using System.Xml.Serialization;

    /// <summary>
    /// The brand configuration of the SharePoint program, as read from its data file.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "urn:pcSpBrandConfig")]
    [XmlRoot(Namespace = "urn:pcSpBrandConfig", IsNullable = false)]
    public class BrandConfiguration
    {
        /// <summary>
        /// An absent Texts element leaves this null, and BrandTextProvider is then handed null.
        /// </summary>
        public BrandConfigurationTexts Texts { get; set; }

        public BrandConfigurationFeatures Features { get; set; }
    }

    /// <summary>
    /// The brand's texts. Each one is also a token of the same name for StringExpander.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "urn:pcSpBrandConfig")]
    public class BrandConfigurationTexts
    {
        /// <summary>
        /// Each text is a string element. An absent element leaves its property null.
        /// </summary>
        public string IDS_BRAND_APPLICATION_NAME { get; set; }

        public string IDS_BRAND_ABOUT { get; set; }

        public string IDS_BRAND_HYPER { get; set; }

        public string IDS_BRAND_CA_COPYRIGHT { get; set; }

        public string IDS_BRAND_RBS_CLI_SYNTAX { get; set; }

        public string IDS_BRAND_RBS_CLI_EXAMPLE { get; set; }

        public string IDS_BRAND_SERVER_SYNTAX { get; set; }

        public string IDS_BRAND_SERVER_EXAMPLE { get; set; }

        public string IDS_TOKEN_WEB_CONTENT_HELP_MENU_ITEM { get; set; }

        public string IDS_TOKEN_VENDOR_PAGE_HELP_MENU_ITEM { get; set; }

        public string IDS_TOKEN_PRODUCT_PAGE_HELP_MENU_ITEM { get; set; }

        /// <summary>
        /// Though not named IDS_, this is read like the other texts.
        /// </summary>
        public string FeedbackUrlRoot { get; set; }

        public string FeedbackLinkText { get; set; }
    }

    /// <summary>
    /// The brand's feature switches.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "urn:pcSpBrandConfig")]
    public class BrandConfigurationFeatures
    {
        /// <summary>
        /// The switches are plain bools, so an absent element reads as false.
        /// </summary>
        public bool EnableHelpProductPage { get; set; }

        public bool EnableHelpVendorPage { get; set; }

        public bool SaveGuid { get; set; }
    }
}
