using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;

namespace Valnenix.PowerControls.SharePoint
{
	/// <summary>
	/// Interface for providing data from a SharePoint workspace search.
	/// </summary>
	/// <remarks>
	/// Exceptions thrown methods in the PowerControlsTypes.ListProvider namespace (and those descended 
	/// from it) are derived from ListProviderException.
	/// See these for a description of their base functionality. The exceptions have been documented 
	/// for this particular implementation for the purpose of design-by-contract
	/// and defensive programming on the part of the caller, and for particular additional functionality
	/// provided by this class.
	/// </remarks>
	class SharePointSearchIListProvider : IListProvider, ISupportAsyncOperationInfo
	{
		#region Private fields

		private Dictionary<string, string> myColumnMappings;
		private ISearchResults mySearchResults;
		private string mySortedColumnName;
		private SortOrder mySortedOrder = SortOrder.Ascending;

		protected ListProviderColumns myCurrentColumns;

		#endregion

		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="searchResults">
		/// The search results to be provided as list data
		/// </param>
		public SharePointSearchIListProvider(ISearchResults searchResults)
		{
			mySearchResults = searchResults;
		}

		/// <summary>
		/// Keys are the captions shown in the grid and values are the portal field names. Title,
		/// source number and item path map to themselves because GetValue reads them straight from
		/// the search item. A caption repeated here would make the initializer throw
		/// ArgumentException on the duplicate key.
		/// </summary>
		private Dictionary<string, string> GetColumnMappings()
		{
			return new Dictionary<string, string>
			{
				{ StringExpander.ExpandTokenisedString(Resources.STR_CONTENT_TYPE), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CONTENT_TYPE) }, 
				{ StringExpander.ExpandTokenisedString(Resources.STR_ATTACHMENTS), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS) },
				{ StringExpander.ExpandTokenisedString(Resources.STR_LEAF_NAME), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_LEAF_NAME) },
				{ StringExpander.ExpandTokenisedString(Resources.STR_DIRNAME_URL), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_DIRNAME) },
				{ StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE) }, 
				{ StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_SOURCE_NO), StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_SOURCE_NO) }, 
				{ StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_ITEM_PATH), StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_ITEM_PATH) },
				
				{ StringExpander.ExpandTokenisedString(Resources.STR_MODIFIED_BY), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_EDITOR) }, 
				{ StringExpander.ExpandTokenisedString(Resources.STR_MODIFIED_ON), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_MODIFIED) }, 
				{ StringExpander.ExpandTokenisedString(Resources.STR_CREATED_BY), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_AUTHOR) }, 
				{ StringExpander.ExpandTokenisedString(Resources.STR_CREATED_ON), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_CREATED) },
				{ StringExpander.ExpandTokenisedString(Resources.STR_UIVERSION), StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING)}
			};
		}

		// Implement IListProvider
		///<summary>
		/// Init is a no-op when called the second time.
		///</summary>
		public void Init()
		{
			const string METHOD = "SharePointSearchIListProvider::Init";
			Logger.MethodStart(METHOD);

			// Mappings and columns are built only when still null, so a second call keeps columns
			// already set through SetCurrentColumns.
			if (myColumnMappings == null)
			{
				myColumnMappings = GetColumnMappings();
			}

			if (myCurrentColumns == null)
			{
				myCurrentColumns = GetDefaultColumns();
			}

			Logger.MethodEnd(METHOD);
		}

		public void Clear()
		{
		}

		public int GetCount()
		{
			// A provider built with null results reports zero rows, but Sort, GetValue and GetItem
			// still dereference the results.
			return mySearchResults == null ? 0 : mySearchResults.Count;
		}

		public bool IsDataLimited { get { return false; } }

		///<summary>
		/// Sort on a column - this will sort on the name of the column as it is displayed in the grid.
		///</summary>
		/// <exception cref="System.ArgumentException">
		/// The name of columns corresponds to a mapping in the SharePoint web service,
		/// so an ArgumentException will be thrown if the column 'columnName' does not exist.
		/// </exception>
		public void Sort(string columnName, SortOrder sortOrder)
		{
			const string METHOD = "SharePointSearchIListProvider::Sort";
			Logger.MethodStart(METHOD, columnName, sortOrder);

			// Sort can run before Init, so the mappings are built on demand here too.
			if (myColumnMappings == null)
			{
				myColumnMappings = GetColumnMappings();
			}

			// Check if the column exists
			if (!myColumnMappings.ContainsValue(columnName))
			{
				string message = string.Format("Column '{0}' does not exist.", columnName);
				Logger.Write(message);
				throw new ArgumentException(message, "columnName");
			}

			// The column and order are stored before the results are sorted, so if that sort
			// throws, SortedColumnName and SortedOrder already show the new request.
			mySortedColumnName = columnName;
			mySortedOrder = sortOrder;
			mySearchResults.Sort(mySortedColumnName, mySortedOrder);

			Logger.MethodEnd(METHOD);
		}

		public void SetCurrentColumns(ListProviderColumns columns)
		{
			myCurrentColumns = columns;
		}

		public ListProviderColumns GetCurrentColumns()
		{
			return myCurrentColumns;
		}

		public ListProviderColumns GetDefaultColumns()
		{
			ListProviderColumns defaultColumns = new ListProviderColumns();

			if (myColumnMappings == null)
			{
				myColumnMappings = GetColumnMappings();
			}

			// Column positions follow the dictionary's enumeration order, starting at zero.
			int count = 0;
			foreach (string columnName in myColumnMappings.Keys)
			{
				ListColumn column;
				if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_ATTACHMENTS))
				{
					// The attachments column is the only image column, with image index 0.
					// GetValue returns that index for items that have attachments.
					column = new ListColumn(myColumnMappings[columnName], columnName, true, count, ListColumnType.Image, 0);
				}
				else
				{
					bool isVisible = true;
					if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_DIRNAME_URL)
						|| columnName == StringExpander.ExpandTokenisedString(Resources.STR_UIVERSION))
					{
						// The folder URL and version columns exist by default but start hidden.
						isVisible = false;
					}
					column = new ListColumn(myColumnMappings[columnName], columnName, isVisible, count);
				}
				++count;
				defaultColumns.Add(column);
			}
			return defaultColumns;
		}

		public object GetValue(int rowIndex, string columnName)
		{
			Logger.MethodStart("SharePointSearchResults::GetValue", rowIndex, columnName);

			SearchItemInfo item = GetSearchItemInfo(rowIndex);
			if (item == null)
			{
				// GetSearchItemInfo already throws on a null item, so this branch does not run
				// with that method as it stands.
				throw new InvalidCastException("The item at row '" + rowIndex + "' is not a SharePointItem.");
			}

			// These three columns come from the search item itself rather than from the item's own
			// field data.
			if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_ITEM_PATH))
			{
				return item.DisplayPath;
			}
			if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_SOURCE_NO))
			{
				return item.SourceNumber;
			}
			if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE))
			{
				return item.Title;
			}

			// Otherwise it must be a column which we retrieve using the provider we created for the object
			int index = myCurrentColumns.IndexOf(columnName);
			object value;
			// If the search item does not hold a SharePointItem, the cast yields null and this
			// call throws NullReferenceException.
			if (!(item.PowerControlsObject as SharePointItem).GetFieldValueFromItemData(columnName, out value))
			{
				throw new InvalidOperationException("No value for '" + columnName + "' at row '" + rowIndex + "'.");
			}

			// If it is an image column and the item has attachments then we return the image index
			if (index >= 0 && myCurrentColumns[index].ColumnType == ListColumnType.Image)
			{
				// The unboxing cast assumes the attachments field value is a bool, so any other
				// type throws InvalidCastException. For image columns, cells with no attachments
				// return null so that no image is drawn.
				if (columnName == StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_HAS_ATTACHMENTS) && (bool)value)
				{
					value = myCurrentColumns[index].ImageIndex;
				}
				else
				{
					value = null;
				}
			}

			return value;
		}

		/// <summary>
		/// Interpret the value in rowIndex as a SharePoint item and return the relevant object.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// If the 'rowIndex' param is out of the range of the data in the data source
		/// as returned by <see cref="GetCount"/>.
		/// </exception>
		private SearchItemInfo GetSearchItemInfo(int rowIndex)
		{
			const string METHOD = "SharePointSearchResults::GetSearchItemInfo";
			Logger.MethodStart(METHOD, rowIndex);

			// Only the upper bound is checked here, so a negative index goes straight to GetItem
			// on the results.
			if (rowIndex >= mySearchResults.Count)
			{
				throw new ArgumentOutOfRangeException("'rowIndex' is out of range.");
			}
			SearchItemInfo item = mySearchResults.GetItem(rowIndex);
			if (item == null)
			{
				throw new InvalidCastException("The item at row '" + rowIndex + "' is not a SearchItemInfo.");
			}

			Logger.MethodEnd(METHOD);
			return item;
		}

		// Implement IListProvider
		/// <returns>
		/// SharePointItem
		/// </returns>
		/// <exception cref="System.InvalidCastException">If the item is not a SharePointItem.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// If the 'rowIndex' param is out of the range of the data in the data source
		/// as returned by <see cref="GetCount"/>.
		/// </exception>
		public object GetItem(int rowIndex)
		{
			const string METHOD = "SharePointSearchResults::GetItem";
			Logger.MethodStart(METHOD, rowIndex);

			// The same upper-bound-only check as in GetSearchItemInfo applies here.
			if (rowIndex >= mySearchResults.Count)
			{
				throw new ArgumentOutOfRangeException("'rowIndex' is out of range.");
			}
			SearchItemInfo searchItemInfo = mySearchResults.GetItem(rowIndex);
			if (searchItemInfo == null)
			{
				throw new InvalidCastException("The item at row '" + rowIndex + "' is not a SearchItemInfo.");
			}

			SharePointItem item = (searchItemInfo.PowerControlsObject as SharePointItem);
			if (item == null)
			{
				throw new InvalidCastException("The item at row '" + rowIndex + "' is not a SharePointItem.");
			}

			// The leaf name is logged so that the returned item can be identified in the trace.
			Logger.MethodEnd(METHOD, item.LeafName);
			return item;
		}



		public string SortedColumnName
		{
			get { return mySortedColumnName; }
		}

		public SortOrder SortedOrder
		{
			get { return mySortedOrder; }
		}

		// Implement ISupportAsyncOperationInfo
		/// <summary>
		/// This member is not supported.
		/// </summary>
		AsyncOperationInfo ISupportAsyncOperationInfo.AsyncOperationInfo
		{
			// The async operation info is not kept, so the getter always returns null.
			get { return null; }
			set { /* no-op */ }
		}
		#endregion
	}
}
