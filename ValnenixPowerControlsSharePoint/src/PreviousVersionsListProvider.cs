/*
 * Supplies the column layout and sort for a previous-versions list. Init loads the wrapped object
 * first when it is a list, and uses the default columns when none were passed in. When the UI
 * version column is present, Init then makes that column visible, moves it to the first position
 * and sorts by it ascending.
 */
namespace Valnenix.PowerControls.SharePoint
{
    using Valnenix.Diagnostics;
    using System;
    using Valnenix.PowerControls;
    using Valnenix.Controls;
    using System.Windows.Forms;
    using Valnenix.PowerControls.Types;

    internal class PreviousVersionsListProvider : SharePointListProvider
    {
        public PreviousVersionsListProvider(IPowerControlsObject obj, ListProviderColumns columns, int storeIndex) : base(obj, storeIndex)
        {
            // A null columns argument leaves currentColumns unset, so Init later falls back to
            // GetDefaultColumns.
            if (columns != null)
            {
                currentColumns = columns.Copy();
            }
        }

        public override void Init()
        {
            const string methodName = "PreviousVersionsListProvider::Init";

            Logger.MethodStart(methodName);

            // Loading runs before the columns are resolved, and only for objects that implement
            // IPowerControlsList.
            if (this.powerControlsObject is IPowerControlsList)
                (this.powerControlsObject as IPowerControlsList).Load();

            if (currentColumns == null)
            {
                currentColumns = GetDefaultColumns();
            }
            // The same expanded resource name is used for the lookup, the reorder and the sort, so
            // all three refer to one column. A negative index means the column is absent, and then
            // nothing is reordered or sorted.
            int index = currentColumns.IndexOf(Valnenix.Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING));
            if (index >= 0)
            {
                // For example, a hidden column at index 2 is shown and moved to 0. A visible
                // column already at 0 is left in place but is still sorted.
                if ((index != 0) || (!this.currentColumns[index].Visible))
                {
                    if (!this.currentColumns[index].Visible)
                    {
                        this.currentColumns[index].Visible = true;
                    }
                    currentColumns.ColumnOrderChanged(Valnenix.Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING), 0);
                }
                Sort(Valnenix.Config.ConfigLoader.Types.StringExpander.ExpandTokenisedString(Valnenix.PowerControls.SharePoint.Properties.Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING), SortOrder.Ascending);
            }

            Logger.MethodEnd(methodName);
        }
    }
}
