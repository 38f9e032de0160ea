/*
 * Writes a complete HTML document around a list of child report blocks: a doctype, an html
 * element, a head with the encoded title and an embedded style sheet, then a body holding each
 * child's HTML. Subclasses fill reportContent in their constructors, and ToHtml walks it in
 * insertion order. The style sheet defines the th and td classes that ReportContent.BeginNewTable
 * and AddNewRow put on cells, so renaming a class here breaks their styling. All output goes
 * through the writer created by ReportContent and is read back from its underlying StringWriter.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Valnenix.PowerControls.SharePoint.Html
{
    /// <summary>
    /// This class defines the format for the Parent Reporting Content html
    /// </summary>
    public abstract class ParentReportContent : ReportContent
    {
        #region data members

        private bool applicationNameInHeader;
        /// <summary>
        /// Child blocks rendered in order inside body; subclasses add to it, as OpenItemReport
        /// does.
        /// </summary>
        protected List<ReportContent> reportContent;
        protected string reportName = "";
        private string applicationName = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Names are stored as given, and subclasses do their own validation. A null name
        /// concatenates as empty text in the title.
        /// </summary>
        public ParentReportContent(string applicationName, string reportName, bool applicationNameInHeader)
        {
            this.applicationName = applicationName;
            this.reportName = reportName;
            this.applicationNameInHeader = applicationNameInHeader;
            this.reportContent = new List<ReportContent>();
        }
        #endregion

        #region methods

        /// <summary>
        /// Each child renders with its own writer and returns a string. That string is written
        /// here, with the writer's current indent plus one passed as the child's indent.
        /// </summary>
        public override string ToHtml(int indentAmount)
        {
            this.writer.WriteLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">");
            // The pending attribute is attached to the next begin tag, so it lands on the html
            // element.
            this.writer.AddAttribute("xmlns", "http://www.w3.org/1999/xhtml");
            // HtmlTextWriterTag.Html must be lowercase
            this.writer.RenderBeginTag(HtmlTextWriterTag.Html);
            // Example: application 'Farm' and report 'Open items' give the title 'Farm - Open
            // items'.
            string applicationandreportName = applicationName + " - " + reportName;
            this.AddHeaderInformation(applicationandreportName);
            this.writer.RenderBeginTag(HtmlTextWriterTag.Body);

            foreach (ReportContent contentBlock in this.reportContent)
            {
                this.writer.Write(contentBlock.ToHtml(this.writer.Indent + 1));
            }

            // Closes body, and the next end tag closes html; the order must mirror the begin tags.
            this.writer.RenderEndTag();

            this.writer.RenderEndTag();

            // Returns everything written to the StringWriter so far, from the doctype through the
            // closing html tag.
            return this.writer.InnerWriter.ToString();
        }

        /// <summary>
        /// Writes the head element: the title is HTML-encoded, and the charset meta and the style
        /// block follow it. Indent is reset to 0 so the head starts flush left whatever the
        /// caller's indent.
        /// </summary>
        protected void AddHeaderInformation(string title)
        {
            this.writer.Indent = 0;
            this.writer.RenderBeginTag(HtmlTextWriterTag.Head);
            this.writer.RenderBeginTag(HtmlTextWriterTag.Title);
            this.writer.WriteEncodedText(title ?? string.Empty);
            this.writer.RenderEndTag();
            this.writer.WriteLine();
            this.writer.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
            this.writer.WriteLine();
            // The type attribute stays pending until RenderBeginTag, so it attaches to the style
            // element.
            this.writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/css");
            this.writer.RenderBeginTag(HtmlTextWriterTag.Style);
            this.WriteBodyStyleSheet();
            this.WriteTableStyleSheet();
            // The first end tag closes style, the second closes head.
            this.writer.RenderEndTag();
            this.writer.RenderEndTag();
            this.writer.WriteLine();
        }

        /// <summary>
        /// Emits the body rule; the doubled quotes inside the verbatim string write plain quotes
        /// around the Arial font name.
        /// </summary>
        private void WriteBodyStyleSheet()
        {
            this.writer.WriteLine();
            this.writer.WriteLine("/* Body----------------------------------------------- */");
            this.writer.WriteLine(@"body {
				  background:#d6dce5;
				  margin:0 0 0 0;
				  padding:0px 0px 0px 0px;
				  font:x-small ""Arial"",Arial,Helvetica,Sans-Serif;
				  text-align:left;
				  color:#000000;
				  font-size/* */:/**/small;
				  font-size: /**/small;
				  }");
        }

        /// <summary>
        /// Emits one rule per cell class. The th first and Normal classes style the header row from
        /// BeginNewTable, and the th spec, specalt, speclast and specaltlast classes style bold
        /// first cells of AddNewRow rows. The td classes style plain first cells and the remaining
        /// cells by row type. The 'last' variants add a bottom border and the 'alt' variants a
        /// shaded background.
        /// </summary>
        private void WriteTableStyleSheet()
        {
            this.writer.WriteLine();
            this.writer.WriteLine("/* Table----------------------------------------------- */");
            this.writer.WriteLine(@"th.PowerControlsSharePointNormal
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					text-align: left;	
					vertical-align: text-top;
					padding: 6px 6px 6px 12px;
					background: #d6dce5;
				}");

            this.writer.WriteLine(@"th.PowerControlsSharePointfirst
				{
					border-left: 1px solid #000000;
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					text-align: left;
					vertical-align: text-top;
					padding: 6px 6px 6px 12px;
					background: #d6dce5;
				}");

            this.writer.WriteLine(@"th.PowerControlsSharePointspec
				{
					border-right: 1px solid #000000;
					text-align: left;	
					padding: 6px 6px 6px 12px;
					border-left: 1px solid #000000;
					border-top: 1px solid #000000;
					background: #FFFFFF;
					width: 0px nowrap;
					vertical-align: text-top;
				}");

            this.writer.WriteLine(@"th.PowerControlsSharePointspeclast
				{
					border-right: 1px solid #000000;
					text-align: left;	
					padding: 6px 6px 6px 12px;
					border-left: 1px solid #000000;
					border-top: 1px solid #000000;
					border-bottom: 1px solid #000000;
					background: #FFFFFF;
					vertical-align: text-top;
				}");

            this.writer.WriteLine(@"th.PowerControlsSharePointspecalt 
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					text-align: left;	
					padding: 6px 6px 6px 12px;
					border-left: 1px solid #000000;
					background: #F2F4F7;
					vertical-align: text-top;
				}");

            this.writer.WriteLine(@"th.PowerControlsSharePointspecaltlast
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					text-align: left;	
					padding: 6px 6px 6px 12px;
					border-bottom: 1px solid #000000;
					border-left: 1px solid #000000;
					background: #F2F4F7;
					vertical-align: text-top;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointNormal
				{
					vertical-align: text-top;
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					background: #FFFFFF;
					padding: 6px 6px 6px 12px;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointfirstcell
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					background: #FFFFFF;
					padding: 6px 6px 6px 12px;
					vertical-align: text-top;
					border-left: 1px solid #000000;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointlast
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					background: #FFFFFF;
					padding: 6px 6px 6px 12px;
					vertical-align: text-top;
					border-bottom: 1px solid #000000;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointlastfirstcell
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					background: #FFFFFF;
					padding: 6px 6px 6px 12px;
					vertical-align: text-top;
					border-left: 1px solid #000000;
					border-bottom: 1px solid #000000;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointalt
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					padding: 6px 6px 6px 12px;
					vertical-align: text-top;
					background: #F2F4F7;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointaltfirstcell
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					padding: 6px 6px 6px 12px;
					vertical-align: text-top;
					background: #F2F4F7;
					border-left: 1px solid #000000;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointaltlast
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					padding: 6px 6px 6px 12px;
					vertical-align: text-top;
					background: #F2F4F7;
					border-bottom: 1px solid #000000;
				}");

            this.writer.WriteLine(@"td.PowerControlsSharePointaltlastrowfirstcell
				{
					border-right: 1px solid #000000;
					border-top: 1px solid #000000;
					padding: 6px 6px 6px 12px;
					vertical-align: text-top;
					background: #F2F4F7;
					border-bottom: 1px solid #000000;
					border-left: 1px solid #000000;
				}");
        }

        /// <summary>
        /// Returns the report name as stored, without the application name prefix used in the
        /// title.
        /// </summary>
        public string ReportTitle
        {
            get { return this.reportName; }
        }

        #endregion
    }


}
