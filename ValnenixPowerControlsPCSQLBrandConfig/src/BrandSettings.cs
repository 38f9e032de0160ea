namespace Valnenix.PowerControls.PCSQLBrandConfig
{
    using System.Xml.Serialization;

    /// <summary>
    /// The brand configuration of the SQL program, as read from its data file.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "urn:pcSqlBrandConfig")]
    [XmlRoot(Namespace = "urn:pcSqlBrandConfig", IsNullable = false)]
    public class BrandConfiguration
    {
        public BrandConfigurationTexts Texts { get; set; }
    }

    /// <summary>
    /// The brand's texts. Each one is also a token of the same name for StringExpander.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "urn:pcSqlBrandConfig")]
    public class BrandConfigurationTexts
    {
        public string ProductName { get; set; }

        public string AboutBoxHyperlink { get; set; }

        public string AboutBoxCopyright { get; set; }

        public string TemporaryFilesDir { get; set; }

        public string FeedbackUrlRoot { get; set; }

        public string FeedbackLinkText { get; set; }
    }
}
