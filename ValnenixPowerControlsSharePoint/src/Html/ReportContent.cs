/*
 * Base for HTML report blocks: each instance owns an HtmlTextWriter over its own StringWriter, and
 * the protected helpers append table, row and section markup to it. A subclass opens a table with
 * BeginNewTable, adds rows with AddNewRow (using GetRowType to pick striped and last-row styles)
 * and closes it with EndTable. Sections are bracketed by BeginContentSection and
 * EndContentSection. The begin calls leave elements open, so each must be matched by its end call
 * or the tags nest wrongly. The class names written on cells match the rules ParentReportContent
 * puts in the page's style sheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;

namespace Valnenix.PowerControls.SharePoint.Html
{
    /// <summary>
    /// Abstract class.  
    /// Create concrete subclasses to define HTML report output.
    /// </summary>
    public abstract class ReportContent
    {
        #region Constants

        private const double BYTES_IN_GIGABYTE = 1073741824;
        private const double BYTES_IN_MEGABYTE = 1048576;
        private const double BYTES_IN_KILO_BYTE = 1024;

        // sigificant digits for a floating point number
        private const int SIGNIFICANT_DIGITS = 5;

        #endregion

        #region data members

        /// <summary>
        /// Holds the content that needs to be output into HTML
        /// </summary>
        protected HtmlTextWriter writer;

        // Output number formats
        /// <summary>
        /// Output number format
        /// </summary>
        protected readonly string NUMBER_FORMAT = "N0";
        /// <summary>
        /// Output floating point number format
        /// </summary>
        protected readonly string FLOAT_NUMBER_FORMAT = "N2";
        /// <summary>
        /// Output percent format
        /// </summary>
        protected readonly string PERCENT_FORMAT = "P";
        /// <summary>
        /// Item suffix
        /// </summary>
        protected readonly string SUFFIX = ":";
        /// <summary>
        /// Item suffix with buffer space
        /// </summary>
        protected readonly string SUFFIX_WITH_BUFFER = ": ";
        /// <summary>
        /// HTML newline
        /// </summary>
        protected readonly string HTML_NEWLINE = "<br>";
        /// <summary>
        /// HMTL empty text
        /// </summary>
        protected readonly string HTML_EMPTY_TEXT = "&nbsp;";


        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor
        /// </summary>
        public ReportContent()
        {
            // Each block gets its own buffer, so a parent embeds a child by writing the string the
            // child returns.
            writer = new HtmlTextWriter(new StringWriter());
        }

        #endregion

        #region methods

        /// <summary>
        /// Outputs report data into HTML format.
        /// This method uses the default indent.
        /// </summary>
        public string ToHtml()
        {
            return this.ToHtml(0);
        }

        /// <summary>
        /// Outputs report data into HTML format.
        /// </summary>
        public virtual string ToHtml(int indentAmount)
        {
            // The base version only sets the indent and returns ToString for this instance, so the
            // markup comes from whatever the concrete type returns there; ParentReportContent
            // overrides this method instead.
            this.writer.Indent = indentAmount;
            return this.ToString();
        }

        /// <summary>
        /// Creates a new table in the report.
        /// This table is specific to diff-string reports.
        /// </summary>
        /// <param name="columns">Column headers for the table</param>
        protected virtual void BeginNewTable(List<string> columns)
        {
            // Opens a full-width table with no cell spacing and leaves it open for rows and
            // EndTable. With an empty list no header row is written, which WriteNoChanges relies
            // on; a null list throws when Count is read.
            this.writer.WriteLine();
            // Attributes queue until the next RenderBeginTag, so both land on the table element.
            this.writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            this.writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");

            this.writer.RenderBeginTag(HtmlTextWriterTag.Table);

            if (columns.Count > 0)
            {
                int column = 0;
                this.writer.WriteLine();
                this.writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                foreach (string header in columns)
                {
                    this.writer.AddAttribute(HtmlTextWriterAttribute.Scope, "col");

                    // Only the first header gets the class with a left border, so the table's
                    // outer edge is drawn once; later headers draw only right and top borders.
                    if (column == 0)
                    {
                        this.writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointfirst");
                    }
                    else
                    {
                        this.writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointNormal");
                    }

                    this.writer.RenderBeginTag(HtmlTextWriterTag.Th);
                    // Header text is HTML-encoded, and a null header is written as empty.
                    this.writer.WriteEncodedText(header ?? string.Empty);
                    this.writer.RenderEndTag();
                    this.writer.WriteLine();
                    column++;
                }

                // Closes the header row; the table itself stays open.
                this.writer.RenderEndTag();
            }

        }

        /// <summary>
        /// Creates a new table in the report.
        /// This table is specific to diff-string reports.
        /// </summary>
        /// <param name="columns">Column headers for the table</param>
        protected virtual void BeginNewTable(List<ColumnHeaderInfo> columns)
        {
            // Opens the same table as the string overload, but the headers can carry a width.
            this.writer.WriteLine();
            this.writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            this.writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");

            this.writer.RenderBeginTag(HtmlTextWriterTag.Table);

            if (columns.Count > 0)
            {
                int column = 0;
                this.writer.WriteLine();
                this.writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                foreach (ColumnHeaderInfo header in columns)
                {
                    this.writer.AddAttribute(HtmlTextWriterAttribute.Scope, "col");

                    // Only the first header gets a class here; the rest are written without one.
                    if (column == 0)
                    {
                        this.writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointfirst");
                    }
                    // A ColumnWidthPercent of 0 or the default -1 writes no width; 25 writes
                    // width="25%" on this header cell.
                    if (header.ColumnWidthPercent > 0)
                    {
                        string percent = header.ColumnWidthPercent.ToString() + "%";
                        this.writer.AddAttribute(HtmlTextWriterAttribute.Width, percent);
                    }

                    this.writer.RenderBeginTag(HtmlTextWriterTag.Th);
                    this.writer.WriteEncodedText(header.ColumnName ?? string.Empty);
                    this.writer.RenderEndTag();
                    this.writer.WriteLine();
                    column++;
                }

                this.writer.RenderEndTag();
            }

        }

        /// <summary>
        /// Ends the current table
        /// </summary>
        protected virtual void EndTable()
        {
            // Closes the most recently opened tag, which is expected to be the table from
            // BeginNewTable once all rows are closed.
            this.writer.RenderEndTag();
        }

        /// <summary>
        /// Adds a new row to the current table with the specified columns.
        /// </summary>
        /// <param name="columns">Column data</param>
        /// <param name="rowType">The style type for the row</param>
        protected virtual void AddNewRow(List<object> columns, ContentReportRowType rowType)
        {
            // Defaults to rendering the first cell as a th row header.
            AddNewRow(columns, rowType, true);
        }

        /// <summary>
        /// Adds a new row to the current table with the specified columns.
        /// </summary>
        /// <param name="columns">Column data</param>
        /// <param name="boldedFirstRow">If true, will bold the first row else will leave as normse</param>
        protected virtual void AddNewRow(List<object> columns, ContentReportRowType rowType, bool boldedFirstRow)
        {
            // An empty list writes nothing, not even an empty row. Each cell gets a class from
            // rowType, and the first cell also gets PowerControlsSharePointNormal. Every cell ends
            // with a non-breaking space after its content.
            if (columns.Count > 0)
            {
                this.writer.WriteLine();
                this.writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                int column = 0;
                foreach (object output in columns)
                {
                    // The first cell is a th with scope=row and nowrap when boldedFirstRow is set,
                    // otherwise a td. Its row-type class has a left border to close the table
                    // edge.
                    if (column == 0)
                    {
                        if (boldedFirstRow)
                        {
                            this.writer.AddAttribute(HtmlTextWriterAttribute.Scope, "row");
                        }

                        // Example: specAltLast with boldedFirstRow gives class
                        // PowerControlsSharePointspecaltlast; without it the class is
                        // PowerControlsSharePointaltlastrowfirstcell.
                        switch (rowType)
                        {
                            case ContentReportRowType.spec:
                                if (boldedFirstRow)
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointspec");
                                }
                                else
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointfirstcell");
                                }
                                break;
                            case ContentReportRowType.specAlt:
                                if (boldedFirstRow)
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointspecalt");
                                }
                                else
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointaltfirstcell");
                                }
                                break;
                            case ContentReportRowType.specAltLast:
                                if (boldedFirstRow)
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointspecaltlast");
                                }
                                else
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointaltlastrowfirstcell");
                                }
                                break;
                            case ContentReportRowType.specLast:
                                if (boldedFirstRow)
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointspeclast");
                                }
                                else
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointlastfirstcell");
                                }
                                break;
                        }

                        if (boldedFirstRow)
                        {
                            // Nowrap with an empty value is queued for the th, and the
                            // PowerControlsSharePointNormal class is queued in addition to the
                            // row-type class above.
                            writer.AddAttribute(HtmlTextWriterAttribute.Nowrap, "");
                            writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointNormal");
                            writer.RenderBeginTag(HtmlTextWriterTag.Th);
                        }
                        else
                        {
                            writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointNormal");
                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        }
                    }
                    else
                    {
                        // Later cells take the row-type class without a left border: spec maps to
                        // Normal, specAlt to alt, specAltLast to altlast and specLast to last.
                        switch (rowType)
                        {
                            case ContentReportRowType.spec:
                                writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointNormal");
                                break;
                            case ContentReportRowType.specAlt:
                                writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointalt");
                                break;
                            case ContentReportRowType.specAltLast:
                                writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointaltlast");
                                break;
                            case ContentReportRowType.specLast:
                                writer.AddAttribute(HtmlTextWriterAttribute.Class, "PowerControlsSharePointlast");
                                break;
                        }

                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    }

                    // The object is a string or collection of strings 
                    if (output is List<string>) 
                    {
                        // Each string becomes an encoded li item written directly in the cell; an
                        // empty list shows as a non-breaking space.
                        List<string> outputCollection = (List<string>) output;
                        if (outputCollection.Count > 0)
                        {
                            foreach(string outputItem in outputCollection)
                            {
                                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                                writer.WriteEncodedText(outputItem ?? string.Empty);
                                writer.RenderEndTag();
                            }
                        }
                        else
                        {
                            writer.Write(this.HTML_EMPTY_TEXT); // Empty cell
                        }
                    }
                    else if (output is DateTime?) // Nullable DateTime
                    {
                        // A boxed nullable DateTime is either null or a plain DateTime, so this
                        // test matches any DateTime value. The value is converted with ToLocalTime
                        // and formatted by the current culture's default ToString.
                        if (((DateTime?)output).HasValue)
                        {
                            writer.Write(((DateTime?)output).Value.ToLocalTime().ToString());
                        }
                        else
                        {
                            writer.Write(this.HTML_EMPTY_TEXT); // Empty cell
                        }
                    }
                    else if (output is DateTime)
                    {
                        writer.Write(((DateTime)output).ToLocalTime().ToString());
                    }
                    else if (output is byte[]) // byte array, convert to hex
                    {
                        // BitConverter gives dash-separated hex pairs; removing the dashes and
                        // prefixing 0x turns bytes 0x0A, 0xFF into 0x0AFF. An empty array gives
                        // just 0x.
                        string hexString = BitConverter.ToString((byte[])output);

                        writer.Write(string.Format("0x{0}", hexString.Replace("-", "")));
                    }
                    else if (output == null || output is DBNull)
                    {
                        // Null values and database nulls both render as an empty cell.
                        writer.Write(this.HTML_EMPTY_TEXT); // Empty cell
                    }
                    else if (output != null)
                    {
                        // Any other value is written as its ToString text, HTML-encoded.
                        writer.WriteEncodedText(output.ToString() ?? string.Empty); // String
                    }


                    // Appended after every cell's content, including cells that already hold a
                    // non-breaking space.
                    writer.Write(this.HTML_EMPTY_TEXT);
                    writer.RenderEndTag();
                    writer.WriteLine();

                    column++;
                }
                // Closes the tr; the caller's table stays open.
                this.writer.RenderEndTag();
            }
        }

        /// <summary>
        /// Begin a new content section with a specified content name, report name, and header style.
        /// </summary>
        /// <param name="contentName">The name of the content.</param>
        /// <param name="reportName">The name of the report.</param>
        /// <param name="extendedHeaderInfo">If true, the extended header style is used.</param>
        protected virtual void BeginContentSection(string contentName, string reportName, bool extendedHeaderInfo)
        {
            // Opens a tr and a td with class maincell, or 'maincell style3' when
            // extendedHeaderInfo is true, then writes the encoded report name in an h3 with class
            // item-title. The tr and td stay open for the section's content until
            // EndContentSection.
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            string maincellClass = "maincell";
            if (extendedHeaderInfo)
            {
                maincellClass += " style3";
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Class, maincellClass);
            this.writer.RenderBeginTag(HtmlTextWriterTag.Td);

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "item-title");
            writer.RenderBeginTag(HtmlTextWriterTag.H3);
            writer.WriteEncodedText(reportName ?? string.Empty);
            writer.WriteLine();
            writer.RenderEndTag();
            writer.WriteLine();
        }

        protected virtual void BeginContentSection(string contentName, string reportName)
        {
            // Uses the normal, non-extended cell class.
            this.BeginContentSection(contentName, reportName, false);
        }

        /// <summary>
        /// Ends the current content section.
        /// </summary>
        protected virtual void EndContentSection()
        {
            // The two end tags close the td and then the tr opened by BeginContentSection, so any
            // table opened inside must already be closed.
            writer.WriteLine();
            this.writer.RenderEndTag();
            writer.RenderEndTag();
        }

        /// <summary>
        /// Returns the style for the table cell based on the  passed in row number.
        /// </summary>
        /// <param name="rowNumber">The current row number.</param>
        /// <param name="totalItems">The total number of items.</param>
        /// <returns>The style type for the table cell..</returns>
        protected ContentReportRowType GetRowType(int rowNumber, int totalItems)
        {
            // Row numbers are compared with totalItems, so the last row is the one whose number
            // equals the count. With 3 items numbered 1 to 3, the rows get specAlt, spec and
            // specAltLast. Odd numbers get the shaded alt styles.
            bool alt = false;
            ContentReportRowType rowType = ContentReportRowType.spec;
            if ((rowNumber % 2) != 0)
            {
                alt = true;
            }
            else
            {
                alt = false;
            }

            // Only an exact match selects a last style, which adds the bottom border.
            if (rowNumber == totalItems)
            {
                if (alt)
                {
                    rowType = ContentReportRowType.specAltLast;
                }
                else
                {
                    rowType = ContentReportRowType.specLast;
                }
            }
            else
            {
                if (alt)
                {
                    rowType = ContentReportRowType.specAlt;
                }
                else
                {
                    rowType = ContentReportRowType.spec;
                }
            }

            return rowType;
        }

        /// <summary>
        /// Writes details that no change occured in the report.
        /// </summary>
        protected void WriteNoChanges(string noChanges)
        {
            // Writes a one-cell table with no header row. The message becomes a th row header in
            // the shaded last-row style specAltLast, whose class specaltlast carries all four
            // borders.
            BeginNewTable(new List<string>());
            List<object> columnData = new List<object>();
            columnData.Add(noChanges);
            AddNewRow(columnData, ContentReportRowType.specAltLast);

            // Closes the table opened above; AddNewRow has already closed the row.
            EndTable();
        }

        #endregion
    }
}
