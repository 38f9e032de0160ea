using System;
using System.Collections.Generic;
using System.Data;
using Valnenix.Diagnostics;

namespace Valnenix.PowerControls.SharePoint.Html
{
    /// <summary>
    /// The style of a report table row: plain or shaded, and whether it is the table's last row.
    /// </summary>
    public enum ContentReportRowType
    {
        spec,
        specAlt,
        specLast,
        specAltLast
    }

    /// <summary>
    /// The detail block of the open item report: one row per property of the item, with the
    /// property's display name and its value.
    /// </summary>
    class OpenItemDetailReport : ReportContent
    {
        #region Constants

        private const string DISPLAY_NAME_COLUMN = "displayName";
        private const string VALUE_COLUMN = "value";

        #endregion

        #region data members

        private readonly DataTable itemInformation;

        #endregion

        #region Constructor(s)

        public OpenItemDetailReport(DataTable itemInformation)
        {
            if (itemInformation == null)
            {
                throw new ArgumentNullException("itemInformation");
            }
            this.itemInformation = itemInformation;
        }

        #endregion

        #region methods

        public override string ToHtml(int indentAmount)
        {
            string classMethodName = "OpenItemDetailReport:ToHtml";
            Logger.MethodStart(classMethodName);

            this.writer.Indent = indentAmount;

            // The rows are written in the order of the table; the caller sorts them.
            BeginNewTable(new List<string>());
            int totalItems = this.itemInformation.Rows.Count;
            int rowNumber = 1;
            foreach (DataRow row in this.itemInformation.Rows)
            {
                List<object> columnData = new List<object>();
                columnData.Add(row[DISPLAY_NAME_COLUMN]);
                columnData.Add(row[VALUE_COLUMN]);
                AddNewRow(columnData, GetRowType(rowNumber, totalItems));
                rowNumber++;
            }
            EndTable();

            Logger.MethodEnd(classMethodName);
            return this.writer.InnerWriter.ToString();
        }

        #endregion
    }
}
