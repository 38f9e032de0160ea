/*
 * Displays a list provider's rows in a virtual-mode DataGridView. Columns are built from the
 * provider's visible columns, each cell is fetched on demand in OnCellValueNeeded, and header
 * clicks make the provider re-sort before the grid redraws. Every load runs ClearGrid and then
 * ShowProvider, either directly or after Init has run on a thread-pool thread. A generation
 * counter shared by ClearGrid and the posted callback discards results from loads that a later
 * clear has superseded. The mouse and key overrides turn gestures into the BeginDrag,
 * OpenSelectedItems and ContextMenuNeeded events, and the owner supplies the actual menus and
 * actions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// A virtual-mode grid that shows the rows of an IListProvider: the provider gives the
    /// columns, the row count and each cell on demand, and sorts when a header is clicked.
    /// </summary>
    public class ValnenixDataGridView : DataGridView
    {
        private IListProvider myListProvider;
        private ICellFormatProvider myFormatProvider;
        /// <summary>
        /// Every ClearGrid increments this. A worker load captures the value after its own clear
        /// and drops its result if the value has moved. For example, load A captures 3, a second
        /// load clears it to 4, and A's callback then sees 3 != 4 and returns.
        /// </summary>
        private int myLoadGeneration;
        /// <summary>
        /// Holds the pending worker load's operation so the next ClearGrid can cancel it. It is
        /// null when no worker load is pending.
        /// </summary>
        private AsyncOperationInfo myLoadOperation;
        /// <summary>
        /// The point where the last mouse button went down on a row, in client coordinates.
        /// OnMouseMove measures the drag threshold from here.
        /// </summary>
        private Point myDragStart = Point.Empty;
        /// <summary>
        /// True only after a left press on a row while DragSource is set. It is cleared on mouse-up
        /// or once BeginDrag fires, so one press raises at most one BeginDrag.
        /// </summary>
        private bool myDragPending;

        public ValnenixDataGridView()
        {
            // In virtual mode the grid stores no values: RowCount alone decides how many rows
            // exist, and every visible cell is requested through OnCellValueNeeded.
            VirtualMode = true;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersVisible = false;
            AllowSorting = true;
            ArrangeColumnsEnabled = true;
        }

        public event EventHandler<DataGridContextMenuNeededEventArgs> ContextMenuNeeded;
        public event EventHandler<DataGridViewLoadItemsCompletedEventArgs> LoadItemsCompleted;
        public event EventHandler<EventArgs> BeginDrag;
        public event EventHandler<EventArgs> OpenSelectedItems;
        public event EventHandler<EventArgs> ArrangeColumnsHelpRequested;

        /// <summary>
        /// Null until a load shows a provider, and null again after ClearGrid.
        /// </summary>
        public IListProvider ListProvider
        {
            get { return myListProvider; }
        }

        public int SelectedRowCount
        {
            get { return SelectedRows.Count; }
        }

        /// <summary>
        /// When true, clicking a column header sorts the provider by that column.
        /// </summary>
        public bool AllowSorting { get; set; }

        /// <summary>
        /// When true, the header's context menu offers to choose the shown columns.
        /// </summary>
        public bool ArrangeColumnsEnabled { get; set; }

        /// <summary>
        /// Images for image and bitmap columns, picked by the column's ImageIndex.
        /// </summary>
        public ImageList ColumnImageList { get; set; }

        /// <summary>
        /// When true, dragging selected rows raises BeginDrag.
        /// </summary>
        public bool DragSource { get; set; }

        /// <summary>
        /// Empties the grid and forgets its provider.
        /// </summary>
        public void ClearGrid()
        {
            // CancelLoad runs first so a pending worker load is told to stop. Incrementing the
            // generation then makes any callback already queued for that load return without
            // showing anything.
            CancelLoad();
            myLoadGeneration++;
            RowCount = 0;
            Columns.Clear();
            // With no provider, OnCellValueNeeded, sorting and the header menu all do nothing
            // until a later load sets one.
            myListProvider = null;
        }

        /// <summary>
        /// Loads the provider on this thread and shows its rows.
        /// </summary>
        public void LoadItems(IListProvider listProvider, ICellFormatProvider formatProvider)
        {
            // An Init failure is not rethrown. ShowProvider receives it, still stores the
            // provider, and reports the failure through LoadItemsCompleted.
            ClearGrid();
            Exception error = null;
            try
            {
                listProvider.Init();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            ShowProvider(listProvider, formatProvider, error);
        }

        /// <summary>
        /// Loads the provider on a worker thread and shows its rows when it is done;
        /// LoadItemsCompleted follows on this thread. A newer load replaces one still running.
        /// </summary>
        public void LoadItemsAsync(IListProvider listProvider, ICellFormatProvider formatProvider)
        {
            ClearGrid();
            // Captured after ClearGrid, so this value matches the counter only until the next
            // clear.
            int generation = myLoadGeneration;
            AsyncOperationInfo operation = new AsyncOperationInfo(string.Empty, true, listProvider);
            myLoadOperation = operation;
            // Only providers that implement ISupportAsyncOperationInfo are handed the operation;
            // other providers load without it.
            ISupportAsyncOperationInfo supportsOperation = listProvider as ISupportAsyncOperationInfo;
            if (supportsOperation != null)
            {
                supportsOperation.AsyncOperationInfo = operation;
            }

            ThreadPool.QueueUserWorkItem(state =>
            {
                Exception error = null;
                try
                {
                    // Init runs on the worker thread. Its exception is caught and passed to the
                    // posted callback so it does not escape the worker.
                    listProvider.Init();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                operation.Post(done =>
                {
                    // The provider's operation is cleared only while it is still this load's
                    // operation, so a newer load that has assigned its own keeps it.
                    if (supportsOperation != null && ReferenceEquals(supportsOperation.AsyncOperationInfo, operation))
                    {
                        supportsOperation.AsyncOperationInfo = null;
                    }
                    // A load superseded by a later ClearGrid, or a grid disposed in the meantime,
                    // stops here without raising LoadItemsCompleted.
                    if (generation != myLoadGeneration || IsDisposed)
                    {
                        return;
                    }
                    myLoadOperation = null;
                    ShowProvider(listProvider, formatProvider, error);
                }, null);
            });
        }

        private void CancelLoad()
        {
            if (myLoadOperation != null)
            {
                myLoadOperation.Cancel();
                myLoadOperation = null;
            }
        }

        private void ShowProvider(IListProvider listProvider, ICellFormatProvider formatProvider, Exception error)
        {
            // The provider is stored even when an error occurred, so later cell, sort and menu
            // requests still reach it.
            myListProvider = listProvider;
            myFormatProvider = formatProvider;
            if (error == null)
            {
                try
                {
                    BuildColumns();
                    // When no column is visible, the row count stays 0 and GetCount is never
                    // called.
                    RowCount = Columns.Count == 0 ? 0 : listProvider.GetCount();
                    ShowSortGlyph();
                }
                catch (Exception ex)
                {
                    // Errors from building columns or counting rows are reported like Init errors,
                    // through the single LoadItemsCompleted raise below.
                    error = ex;
                }
            }
            OnLoadItemsCompleted(new DataGridViewLoadItemsCompletedEventArgs(error));
        }

        private void BuildColumns()
        {
            Columns.Clear();
            ListProviderColumns columns = myListProvider.GetCurrentColumns();
            if (columns == null)
            {
                return;
            }
            // Columns are added in DisplayIndex order and hidden ones are skipped. For example,
            // DisplayIndex values 2, 0 and 1 with the index-1 column hidden give grid columns in
            // the order 0, 2.
            foreach (ListColumn column in columns.OrderBy(c => c.DisplayIndex).Where(c => c.Visible))
            {
                DataGridViewColumn gridColumn;
                // Every type other than String, including Image and BitMapDisplay, becomes an
                // image column.
                if (column.ColumnType == ListColumnType.String)
                {
                    gridColumn = new DataGridViewTextBoxColumn();
                }
                else
                {
                    gridColumn = new DataGridViewImageColumn { ValuesAreIcons = false };
                }
                gridColumn.Name = column.Name;
                gridColumn.HeaderText = column.DisplayName;
                // Tag keeps the ListColumn so the cell, image and reorder handlers can map a grid
                // column back to its provider column.
                gridColumn.Tag = column;
                // Programmatic sort mode stops the grid from sorting on its own; header clicks go
                // to SortByColumn, and the provider does the sorting.
                gridColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                Columns.Add(gridColumn);
            }
        }

        private void ShowSortGlyph()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                // Only the column whose name matches the provider's sorted column shows a glyph;
                // all others are reset to none.
                column.HeaderCell.SortGlyphDirection =
                    column.Name == myListProvider.SortedColumnName ? myListProvider.SortedOrder : SortOrder.None;
            }
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValueNeeded(e);
            // Header cells (negative indexes) and a grid with no provider receive no value.
            if (myListProvider == null || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewColumn gridColumn = Columns[e.ColumnIndex];
            ListColumn column = (ListColumn)gridColumn.Tag;
            object value = myListProvider.GetValue(e.RowIndex, column.Name);
            if (column.ColumnType == ListColumnType.String)
            {
                // Without a format provider, the raw value is shown unchanged.
                e.Value = myFormatProvider != null ? myFormatProvider.FormatValue(column, value) : value;
            }
            else
            {
                e.Value = GetCellImage(column, value);
            }
        }

        /// <summary>
        /// An image column shows the image its value names (an index or an Image); a bitmap
        /// column shows the image its value names (the list providers give the column's image
        /// index where it is set), or the column's image where the value is otherwise set.
        /// </summary>
        private Image GetCellImage(ListColumn column, object value)
        {
            // A value that is already an Image is used as is, ahead of any index.
            Image image = value as Image;
            if (image != null)
            {
                return image;
            }
            ImageList images = ColumnImageList;
            int index = -1;
            // In either image column type, an int value is read as an ImageList index. For
            // example, value 2 with three images shows Images[2].
            if ((column.ColumnType == ListColumnType.Image || column.ColumnType == ListColumnType.BitMapDisplay) && value is int)
            {
                index = (int)value;
            }
            else if (column.ColumnType == ListColumnType.BitMapDisplay && IsSet(value))
            {
                // A bitmap column whose value is set but is not an int, such as true or "yes",
                // shows the column's own ImageIndex.
                index = column.ImageIndex;
            }
            // A missing ImageList, a -1 index or an out-of-range index produces a blank 1x1 bitmap
            // instead of null.
            if (images != null && index >= 0 && index < images.Images.Count)
            {
                return images.Images[index];
            }
            return new Bitmap(1, 1);
        }

        /// <summary>
        /// Null, DBNull, false, the empty string, "0" and "false" in any case count as unset.
        /// Anything else counts as set; for example, 5.0 converts to "5" and is set.
        /// </summary>
        private static bool IsSet(object value)
        {
            if (value == null || value is DBNull)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            string text = Convert.ToString(value);
            return text.Length > 0 && text != "0" && !string.Equals(text, "false", StringComparison.OrdinalIgnoreCase);
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            // A left click sorts and a right click offers column arrangement; both require a
            // loaded provider.
            if (e.Button == MouseButtons.Left && AllowSorting && myListProvider != null && e.ColumnIndex >= 0)
            {
                SortByColumn(Columns[e.ColumnIndex].Name);
            }
            else if (e.Button == MouseButtons.Right && ArrangeColumnsEnabled && myListProvider != null)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.Add("Arrange Columns...", null, (s, a) => ArrangeColumns());
                // Disposal is queued with BeginInvoke, so the menu is disposed only after its
                // Closed handling has returned.
                menu.Closed += (s, a) => BeginInvoke(new MethodInvoker(menu.Dispose));
                menu.Show(this, PointToClient(Cursor.Position));
            }
        }

        /// <summary>
        /// Sorts by the column, ascending first and flipping on each further request.
        /// </summary>
        private void SortByColumn(string columnName)
        {
            // A column currently sorted Ascending becomes Descending. Any other state, including
            // Descending or a different column, starts again at Ascending.
            SortOrder order = SortOrder.Ascending;
            if (myListProvider.SortedColumnName == columnName && myListProvider.SortedOrder == SortOrder.Ascending)
            {
                order = SortOrder.Descending;
            }
            myListProvider.Sort(columnName, order);
            // Selection is cleared because the same row indexes point at different items once the
            // provider has reordered them.
            ClearSelection();
            ShowSortGlyph();
            // Repainting makes the grid request the visible cells again, and these now come back
            // in the sorted order.
            Invalidate();
        }

        /// <summary>
        /// Lets the user choose which columns show; Help raises ArrangeColumnsHelpRequested.
        /// </summary>
        private void ArrangeColumns()
        {
            // The dialog edits the provider's ListColumn objects in place. Hidden columns are
            // listed too, so they can be switched back on.
            ListProviderColumns columns = myListProvider.GetCurrentColumns();
            using (Form dialog = new Form())
            using (CheckedListBox list = new CheckedListBox())
            {
                dialog.Text = "Arrange Columns";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new Size(300, 300);
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                list.SetBounds(8, 8, 284, 246);
                list.CheckOnClick = true;
                foreach (ListColumn column in columns.OrderBy(c => c.DisplayIndex))
                {
                    // The items are ListColumn objects, so the list shows each one's ToString
                    // text.
                    list.Items.Add(column, column.Visible);
                }
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                Button help = new Button { Text = "Help" };
                ok.SetBounds(56, 264, 75, 25);
                cancel.SetBounds(136, 264, 75, 25);
                help.SetBounds(216, 264, 75, 25);
                help.Click += (s, a) => OnArrangeColumnsHelpRequested(EventArgs.Empty);
                dialog.Controls.AddRange(new Control[] { list, ok, cancel, help });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                // Cancel or closing the dialog leaves every Visible flag unchanged.
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        ((ListColumn)list.Items[i]).Visible = list.GetItemChecked(i);
                    }
                    // Rebuilding through ShowProvider recreates the columns and the row count, and
                    // raises LoadItemsCompleted again with any error from the rebuild.
                    ShowProvider(myListProvider, myFormatProvider, null);
                }
            }
        }

        protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnDisplayIndexChanged(e);
            ListColumn column = e.Column.Tag as ListColumn;
            if (column != null && myListProvider != null && myListProvider.GetCurrentColumns() != null)
            {
                // When the user drags a header to a new position, the new display index is passed
                // back to the provider under the column's name.
                myListProvider.GetCurrentColumns().ColumnOrderChanged(column.Name, e.Column.DisplayIndex);
            }
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDown(e);
            if (e.RowIndex < 0)
            {
                return;
            }
            // A right click on an unselected row first makes that row the only selection, so the
            // menu applies to it. A right click on an already-selected row keeps a multi-row
            // selection.
            if (e.Button == MouseButtons.Right && !Rows[e.RowIndex].Selected)
            {
                ClearSelection();
                Rows[e.RowIndex].Selected = true;
                if (e.ColumnIndex >= 0)
                {
                    CurrentCell = this[e.ColumnIndex, e.RowIndex];
                }
            }
            myDragPending = e.Button == MouseButtons.Left && DragSource;
            // The start point is taken from the cursor in client coordinates because the cell
            // event's location is relative to the cell, while OnMouseMove compares points relative
            // to the control.
            myDragStart = PointToClient(Cursor.Position);
        }

        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseUp(e);
            // Releasing any button ends a pending drag; releasing the right button on a row opens
            // the row menu.
            myDragPending = false;
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                ShowContextMenu(PointToClient(Cursor.Position));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (myDragPending && (e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                Size dragSize = SystemInformation.DragSize;
                // The box is DragSize centred on the press point. For example, with a 4x4 drag
                // size and a press at (100,50), the box spans x 98 to 101, so moving to (101,50)
                // stays inside and (102,50) starts the drag.
                Rectangle box = new Rectangle(myDragStart.X - dragSize.Width / 2, myDragStart.Y - dragSize.Height / 2, dragSize.Width, dragSize.Height);
                if (!box.Contains(e.Location) && SelectedRowCount > 0)
                {
                    myDragPending = false;
                    OnBeginDrag(EventArgs.Empty);
                }
            }
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            // Double-clicks on the header row (index -1) are ignored.
            if (e.RowIndex >= 0)
            {
                OnOpenSelectedItems(EventArgs.Empty);
            }
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // Enter opens the selection and is consumed, so the grid does not also move to the
            // next row.
            if (e.KeyCode == Keys.Enter && SelectedRowCount > 0)
            {
                OnOpenSelectedItems(EventArgs.Empty);
                return true;
            }
            if ((e.KeyCode == Keys.Apps || (e.KeyCode == Keys.F10 && e.Shift)) && CurrentCell != null)
            {
                // For Apps or Shift+F10, the menu opens at the current cell's lower-left corner
                // instead of at the pointer.
                Rectangle cell = GetCellDisplayRectangle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, false);
                ShowContextMenu(new Point(cell.Left, cell.Bottom));
                return true;
            }
            return base.ProcessDataGridViewKey(e);
        }

        /// <summary>
        /// Asks the owner for the rows' menu and shows it.
        /// </summary>
        private void ShowContextMenu(Point location)
        {
            DataGridContextMenuNeededEventArgs args = new DataGridContextMenuNeededEventArgs();
            OnContextMenuNeeded(args);
            // A menu is shown only if a handler sets MenuStrip; otherwise nothing happens.
            if (args.MenuStrip != null)
            {
                args.MenuStrip.Show(this, location);
            }
        }

        /// <summary>
        /// Each On method copies the event delegate to a local before the null check, so a handler
        /// removed on another thread between the check and the call cannot lead to a call on null.
        /// </summary>
        protected virtual void OnContextMenuNeeded(DataGridContextMenuNeededEventArgs e)
        {
            EventHandler<DataGridContextMenuNeededEventArgs> handler = ContextMenuNeeded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnLoadItemsCompleted(DataGridViewLoadItemsCompletedEventArgs e)
        {
            EventHandler<DataGridViewLoadItemsCompletedEventArgs> handler = LoadItemsCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnBeginDrag(EventArgs e)
        {
            EventHandler<EventArgs> handler = BeginDrag;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnOpenSelectedItems(EventArgs e)
        {
            EventHandler<EventArgs> handler = OpenSelectedItems;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnArrangeColumnsHelpRequested(EventArgs e)
        {
            EventHandler<EventArgs> handler = ArrangeColumnsHelpRequested;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
