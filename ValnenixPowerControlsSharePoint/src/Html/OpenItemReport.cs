/*
 * Builds the full HTML page for a table of open items. It checks its inputs and hands the table to
 * one OpenItemDetailReport child, which ParentReportContent.ToHtml renders inside the page body.
 * The application name is passed to the base with the header flag set to false.
 */
using System;
using System.Data;
using Valnenix.Diagnostics;

namespace Valnenix.PowerControls.SharePoint.Html
{
    /// <summary>
    /// Class that outputs a a report for open items
    /// </summary>
    class OpenItemReport : ParentReportContent
    {
        #region Constructor(s)

        /// <summary>
        /// Contructor
        /// </summary>
        public OpenItemReport(string applicationName, string reportName, DataTable itemInformation)
            : base(applicationName, reportName, false)
        {
            string classMethodName = "OpenItemReport:OpenItemReport";
            Logger.MethodStart(classMethodName);
            
            // The base constructor has already stored these values when this check runs. On a bad
            // argument the error is logged and thrown, and MethodEnd is not logged.
            if (string.IsNullOrEmpty(applicationName))
            {
                string error = String.Format("{0} - invalid application name.", classMethodName);

                Logger.Fail(error, false);

                throw new ArgumentException(error, "applicationName");
            }

            if (string.IsNullOrEmpty(reportName))
            {
                string error = String.Format("{0} - invalid report name.", classMethodName);

                Logger.Fail(error, false);

                throw new ArgumentException(error, "reportName");
            }

            if (itemInformation == null)
            {
                string error = String.Format("{0} - invalid itemInformation.", classMethodName);

                Logger.Fail(error, false);

                throw new ArgumentNullException("itemInformation", error);
            }

            // The only content block; because a null table is rejected above, it receives a
            // non-null table.
            this.reportContent.Add(new OpenItemDetailReport(itemInformation));

            Logger.MethodEnd(classMethodName);
        }
        #endregion

    }

}
