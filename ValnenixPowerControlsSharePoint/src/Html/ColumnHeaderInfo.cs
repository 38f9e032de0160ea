/*
 * Holds a header label and an optional width percentage for one table column, both fixed at
 * construction; ReportContent.BeginNewTable reads them when it writes the header cell.
 */
namespace Valnenix.PowerControls.SharePoint.Html
{
    public class ColumnHeaderInfo
    {
        #region Data Members
        
        string columnName = "";
        /// <summary>
        /// -1 means no width; only values above zero produce a width attribute such as 25%.
        /// </summary>
        int columnWidthPercent = -1;

        #endregion

        #region Constructors

        public ColumnHeaderInfo(string columnName, int columnWidthPercent)
        {
            this.columnName = columnName;
            this.columnWidthPercent = columnWidthPercent;
        }

        public ColumnHeaderInfo(string columnName)
        {
            this.columnName = columnName;
            this.columnWidthPercent = -1;
        }


        #endregion
        #region Public Properties

        public string ColumnName
        {
            get { return this.columnName; }
        }

        public int ColumnWidthPercent
        {
            get { return this.columnWidthPercent; }
        }

        #endregion

    }
}
