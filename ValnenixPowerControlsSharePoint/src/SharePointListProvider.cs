using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.PowerControls.Types;
using Valnenix.Diagnostics;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.SharePoint
{
    class SharePointListProvider : IListProvider, ISupportAsyncOperationInfo, Valnenix.PowerControls.Controls.IStoreIndex
    {
        protected IPowerControlsObject powerControlsObject;
        protected ListProviderColumns currentColumns;
        string sortedColumnName;
        SortOrder sortedOrder = SortOrder.Ascending;
        /// <summary>
        /// -1 means no store index has been assigned.
        /// </summary>
        int storeIndex = -1;

        public SharePointListProvider(IPowerControlsObject obj)
        {
            powerControlsObject = obj;
        }

        public SharePointListProvider(IPowerControlsObject obj, int storeIndex)
        {
            powerControlsObject = obj;
            this.storeIndex = storeIndex;
        }

        /// <summary>
        /// Fallback columns used when the object is not a list, built from resource strings in a
        /// fixed order. They are name-only columns, so any display index they get comes from
        /// ListColumn's defaults.
        /// </summary>
        ListProviderColumns GetDefaultDataGridColumns()
        {
            ListProviderColumns columns = new ListProviderColumns();

            // Add any columns we want to have in our table 
            ListColumn newColumn = new ListColumn(StringExpander.ExpandTokenisedString(Properties.Resources.STR_CONTENT_TYPE));
            columns.Add(newColumn);
            newColumn = new ListColumn(StringExpander.ExpandTokenisedString(Properties.Resources.STR_MODIFIED_BY));
            columns.Add(newColumn);
            newColumn = new ListColumn(StringExpander.ExpandTokenisedString(Properties.Resources.STR_MODIFIED_ON));
            columns.Add(newColumn);
            newColumn = new ListColumn(StringExpander.ExpandTokenisedString(Properties.Resources.STR_CREATED_BY));
            columns.Add(newColumn);
            newColumn = new ListColumn(StringExpander.ExpandTokenisedString(Properties.Resources.STR_CREATED_ON));
            columns.Add(newColumn);

            return columns;
        }
        #region IListProvider Members

        /// <summary>
        /// Initialise the provider.
        /// </summary>
        public virtual void Init()
        {
            string methodName = "SharePointListProvider::Init";
            Logger.MethodStart(methodName);

            IPowerControlsList IPowerControlsList = powerControlsObject as IPowerControlsList;
            if (IPowerControlsList != null)
            {
                // Load must run first. Both GetDefaultColumns and UpdateColumns read the column
                // definitions that come with the loaded data.
                IPowerControlsList.Load();

                // Saved user columns, when present, are kept and only reconciled with the loaded
                // data. This relies on SetCurrentColumns having been called before Init.
                if (currentColumns == null)
                {
                    // Only do this if there is no user preferences already loaded
                    currentColumns = GetDefaultColumns();
                }
                else
                {
                    // There are already column defs available for the displaying data grid, so only have a new
                    // column if it has been exposed from the underlying web part already (for example a new flag column).
                    UpdateColumns();
                }
            }
            else if (currentColumns == null)
            {
                // Only do this if there is no user preferences already loaded
                currentColumns = GetDefaultDataGridColumns();
            }
            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Clear the provider.
        /// </summary>
        public virtual void Clear()
        {
            string methodName = "SharePointListProvider::Clear";
            Logger.MethodStart(methodName);
            // Errors are logged and swallowed, so callers cannot tell whether the clear succeeded.
            try
            {
                IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
                if (IPowerControlsList != null)
                {
                    IPowerControlsList.Clear();
                    IPowerControlsList.ClearColumns();
                }
            }
            catch (Exception err)
            {
                Logger.Write(string.Format("{0} - Unable to clear list: {1}", methodName, err.Message), System.Diagnostics.TraceLevel.Error);
                // A SOAP failure carries its detail in an XML node. That detail is logged as well,
                // because the message alone is often not enough.
                System.Web.Services.Protocols.SoapException eWS = err as System.Web.Services.Protocols.SoapException;
                if (eWS != null && eWS.Detail != null)
                {
                    // Detail may be null, in which case only the message above is logged.
                    Logger.Write(string.Format("{0} - SoapException detail: {1}", methodName, eWS.Detail.InnerText), System.Diagnostics.TraceLevel.Error);

                }
            }
            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Gets the number of rows that are available in this provider.
        /// </summary>
        /// <returns>The number of rows.</returns>
        public virtual int GetCount()
        {
            string methodName = "SharePointListProvider::GetCount";
            Logger.MethodStart(methodName);
            // Anything that is not a list reports zero rows.
            int rowCount = 0;
            IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
            if (IPowerControlsList != null)
            {
                rowCount = IPowerControlsList.GetRowCount();
            }
            Logger.MethodEnd(methodName);
            return rowCount;
        }

        /// <summary>
        /// Sorts the IListProvider by the column name supplied.
        /// </summary>
        /// <param name="columnName">The name of the column to be sorted.</param>
        /// <param name="sortOrder">The order in which the sort should be performed.</param>
        public virtual void Sort(string columnName, SortOrder sortOrder)
        {
            string methodName = "SharePointListProvider::Sort";
            Logger.MethodStart(methodName);
            IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
            if (IPowerControlsList != null)
            {
                SortDirection sortdir;
                //Column has attachment is a boolean column that shows 1 -> 0
                //To correctly sort we must reverse the direction of the sort
                //This is the only one that will need to be changed or thought about
                if (columnName == "tp_HasAttachment")
                {
                    sortdir = (sortOrder == SortOrder.Descending)
                                  ? SortDirection.Ascending
                                  : SortDirection.Descending;
                }
                else 
                {
                    sortdir = (sortOrder == SortOrder.Descending)
                                  ? SortDirection.Descending
                                  : SortDirection.Ascending;
                }
                IPowerControlsList.Sort(columnName, sortdir);
            }
            // The requested SortOrder is stored, not the reversed direction, so SortedOrder
            // reports what the viewer asked for even for the attachment column. It is stored even
            // when there is no list and nothing was sorted.
            sortedColumnName = columnName;
            sortedOrder = sortOrder;
            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Indicates whether the data is from a subset of the available data.
        /// </summary>
        public bool IsDataLimited
        {
            get
            {
                // Data that is not a list is never reported as limited.
                return powerControlsObject is IPowerControlsList && 
                    ((IPowerControlsList)powerControlsObject).IsDataLimited;
            }
        }

        /// <summary>
        /// Gets the currently active columns.
        /// </summary>
        /// <returns>A list of columns for the data grid.</returns>
        public virtual ListProviderColumns GetCurrentColumns()
        {
            return currentColumns;
        }

        /// <summary>
        /// Gets the default columns.
        /// </summary>
        /// <returns>A collection of column definitions to be used for displaying the data in the default manner.</returns>
        public virtual ListProviderColumns GetDefaultColumns()
        {
            string methodName = "SharePointListProvider::GetDefaultColumns";
            Logger.MethodStart(methodName);
            ListProviderColumns columns = new ListProviderColumns();

            IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
            if (IPowerControlsList != null)
            {
                // Obtain the column names and titles (display names) that were supplied with the data
                ReadOnlyCollection<ColumnInfo> cols = IPowerControlsList.GetColumnDefinitions();
                foreach (ColumnInfo colInfo in cols)
                {
                    ListColumnType columnType = ListColumnType.String;
                    // Get the default SharePoint display information from column name if defined.
                    DefaultColumnDisplayData columnDisplayInfo = PowerControlsStaticFunctions.GetDefaultColumnDisplayInformation(colInfo);

                    // Only add the column if it has default display information.
                    if (columnDisplayInfo != null)
                    {
                        // Take a look to see if we need an attachment column type
                        if (colInfo.name == StringExpander.ExpandTokenisedString(Properties.Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS))
                        {
                            //set data type for display
                            columnType = ListColumnType.BitMapDisplay;
                            ListColumn newColumn = new ListColumn(colInfo.name, columnDisplayInfo.DisplayName, columnDisplayInfo.Visible, columnDisplayInfo.DisplayIndex, columnType, 0);
                            columns.Add(newColumn); 
                        }
                        else
                        {
                            ListColumn newColumn = new ListColumn(colInfo.name, columnDisplayInfo.DisplayName, columnDisplayInfo.Visible, columnDisplayInfo.DisplayIndex);
                            columns.Add(newColumn);
                        }
                    }
                }
            }
            else
            {
                columns = GetDefaultDataGridColumns();
            }

            // Columns not sorted in list always get a high display index. To ensure the display order is constant
            // we need to set our own display idex for the columns. This puts them in alphabetical order.
            PrepareColumnsForSorting(columns);

            // Sort list by display index
            columns.Sort();

            Logger.MethodEnd(methodName);
            return columns;
        }

        private static void PrepareColumnsForSorting(ListProviderColumns columns)
        {
            List<ListColumn> tempNewColumns = new List<ListColumn>();
            // First, get only the columns without a display index to a temp collection. Then we need to sort this by display name.
            foreach (ListColumn column in columns)
            {
                // Columns without a known display index have the maximum value.
                // In this case we need to manually sort them by display name.
                if (int.MaxValue == column.DisplayIndex)
                {
                    bool isAdded = false;
                    for (int i = 0; i < tempNewColumns.Count; i++)
                    {
                        // Insertion sort on display name; CompareTo is culture-sensitive, and ties
                        // keep arrival order because the new column goes after any equal name.
                        // Example: names "Zeta", "Alpha", "Mid" end up Alpha, Mid, Zeta.
                        if (tempNewColumns[i].DisplayName.CompareTo(column.DisplayName) > 0)
                        {
                            // Insert the new column in alphabetically.
                            tempNewColumns.Insert(i, column);
                            isAdded = true;
                            break;
                        }
                    }
                    if (!isAdded)
                    {
                        tempNewColumns.Add(column);
                    }
                }
            }

            // Start the indexing beyond the available default column types. 
            int displayIndex = 1000;
            foreach (ListColumn column in tempNewColumns)
            {
                // Very important to set column display indexes before doing the final sort on the columns collection,
                // otherwise the new column indexes will go back to start at the top order.
                column.DisplayIndex = displayIndex;
                displayIndex++;
            }
        }

        void UpdateColumns()
        {
            string methodName = "SharePointListProvider.UpdateColumns";
            Logger.MethodStart(methodName);

            IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
            if (IPowerControlsList != null)
            {
                // Obtain the column names and titles (display names) that were supplied with the data
                ReadOnlyCollection<ColumnInfo> ciCollection = IPowerControlsList.GetColumnDefinitions();

                // Create ListColumns of the new columns and add them to the supplied list.
                foreach (ColumnInfo colInfo in ciCollection)
                {
                    ListColumnType columnType = ListColumnType.String;

                    // Get the default SharePoint display information from column name if defined.
                    DefaultColumnDisplayData columnDisplayInfo = PowerControlsStaticFunctions.GetDefaultColumnDisplayInformation(colInfo);

                    if (columnDisplayInfo != null)
                    {
                        // Only add the column if it hasn't already been created.
                        if (!currentColumns.Contains(new ListColumn(colInfo.name, columnDisplayInfo.DisplayName, columnDisplayInfo.Visible, columnDisplayInfo.DisplayIndex)))
                        {
                            // Take a look to see if we need an attachment column type
                            if (colInfo.name == StringExpander.ExpandTokenisedString(Properties.Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS))
                            {
                                //set data type for display
                                columnType = ListColumnType.BitMapDisplay;
                                ListColumn newColumn = new ListColumn(colInfo.name, columnDisplayInfo.DisplayName, columnDisplayInfo.Visible, columnDisplayInfo.DisplayIndex, columnType, 0);
                                currentColumns.Add(newColumn);
                            }
                            else
                            {
                                ListColumn newColumn = new ListColumn(colInfo.name, columnDisplayInfo.DisplayName, columnDisplayInfo.Visible, columnDisplayInfo.DisplayIndex);
                                currentColumns.Add(newColumn);
                            }
                        }
                    }
                }

                // Obtain the columns which have been deleted.
                List<string> columnsDeleted = new List<string>();
                foreach (IListColumn column in currentColumns)
                {
                    bool exists = false;
                    // This checks against every definition, including ones that have no default
                    // display information. Such columns are therefore never removed, even though
                    // they are never added.
                    foreach (ColumnInfo colInfo in ciCollection)
                    {
                        if (column.Name == colInfo.name)
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        columnsDeleted.Add(column.Name);
                    }
                }

                // Remove the deleted columns
                foreach (string columnName in columnsDeleted)
                {
                    // The removal key uses placeholder display values. Only the name is meaningful
                    // here, so this works only if ListColumn equality looks at the name.
                    currentColumns.Remove(new ListColumn(columnName, "", false, 0));
                }
            }
            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Gets the corresponding value for the supplied rowIndex and columnName.
        /// </summary>
        /// <param name="rowIndex">The index.</param>
        /// <param name="columnName">The column name.</param>
        /// <returns>The value that corresponds to the specified indexes.</returns>
        public virtual object GetValue(int rowIndex, string columnName)
        {
            object oVal = null;
            IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
            if (IPowerControlsList != null)
            {
                oVal = IPowerControlsList.GetValue(rowIndex, columnName);
                int listIndex = currentColumns.IndexOf(columnName);
                // A column not found in currentColumns has index -1, and its raw value is returned
                // unchanged.
                if (listIndex >= 0 && (currentColumns[listIndex]).ColumnType == ListColumnType.BitMapDisplay)
                {
                    //Only the has attachment column
                    if (columnName == StringExpander.ExpandTokenisedString(Properties.Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS) && ((bool)oVal) != false)
                    {
                        // A true value becomes the column's image index, so the grid draws the
                        // icon. A false value gives null, so the cell is left blank.
                        oVal = (currentColumns[listIndex]).ImageIndex;
                    }
                    else
                    {
                        oVal = null;
                    }
                }
            }
            return oVal;
        }

        /// <summary>
        /// Gets an item from a specific row.
        /// </summary>
        /// <param name="rowIndex">The index of the row.</param>
        /// <returns>The item contained within the specific row.</returns>
        public virtual object GetItem(int rowIndex)
        {
            string methodName = "SharePointListProvider::GetItem";
            Logger.MethodStart(methodName);
            IPowerControlsObject IPowerControlsObject = null;
            IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
            if (IPowerControlsList != null)
            {
                IPowerControlsObject = IPowerControlsList.GetItem(rowIndex);
            }
            Logger.MethodEnd(methodName);
            return IPowerControlsObject;
        }

        /// <summary>
        /// Sets the columns that are to be used for displaying within the viewer.
        /// </summary>
        /// <param name="columns">The IListProvider columns definition.</param>
        public virtual void SetCurrentColumns(ListProviderColumns columns)
        {
            currentColumns = columns;
        }
        /// <summary>
        /// Gets the name of the sorted column.
        /// </summary>
        /// <value>The name of the sorted column.</value>
        public string SortedColumnName
        {
            get
            {
                return sortedColumnName;
            }
        }

        /// <summary>
        /// Gets the sorted order.
        /// </summary>
        /// <value>The sorted order.</value>
        public SortOrder SortedOrder
        {
            get
            {
                return sortedOrder;
            }
        }
        #endregion

        #region ISupportAsyncOperationInfo Members

        /// <summary>
        /// The list object is assumed to also implement ISupportAsyncOperationInfo; the cast throws
        /// if it does not. Without a list, get returns null and set does nothing.
        /// </summary>
        AsyncOperationInfo Valnenix.Controls.ISupportAsyncOperationInfo.AsyncOperationInfo
        {
            get
            {
                IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
                if (IPowerControlsList != null)
                {
                    return ((Valnenix.Controls.ISupportAsyncOperationInfo)IPowerControlsList).AsyncOperationInfo;
                }
                return null;
            }
            set
            {
                IPowerControlsList IPowerControlsList = this.powerControlsObject as IPowerControlsList;
                if (IPowerControlsList != null)
                {
                   ((Valnenix.Controls.ISupportAsyncOperationInfo)IPowerControlsList).AsyncOperationInfo = value;
                }
            }
        }

        #endregion

        #region SharePointListProvider Members

        public IPowerControlsObject PowerControlsObject
        {
            get
            {
                return powerControlsObject;
            }
        }

        #endregion

        #region IStoreIndex Members

        public int StoreIndex
        {
            get
            {
                return this.storeIndex;
            }
            set
            {
                this.storeIndex = value;
            }
        }

        #endregion
    }
}
