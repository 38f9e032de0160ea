using Valnenix.Controls;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Components of statusstrip from grid side
    /// </summary>
    public class StatusStripGridComponents
    {
        ValnenixDataGridView _grid;

        /// <summary>
        /// Records limit label
        /// </summary>
        public ToolStripStatusLabel LimitLabel { get; private set; }
        /// <summary>
        /// Records limit image
        /// </summary>
        public ToolStripStatusLabel LimitImage { get; private set; }
        /// <summary>
        /// Records status label (i.e. n selected, y total)
        /// </summary>
        public ToolStripStatusLabel StatusLabel { get; private set; }
        /// <summary>
        /// Determine if all data is loaded
        /// </summary>
        public bool NotAllDataLoaded
        {
            get
            {
                // False when no list provider is attached, so a grid without one never reports
                // limited data.
                return _grid.ListProvider != null && _grid.ListProvider.IsDataLimited;
            }
        }
        /// <summary>
        /// Selected row count
        /// </summary>
        public int SelectedRowCount
        {
            get
            {
                return _grid.SelectedRowCount;
            }
        }
        /// <summary>
        /// Total row count
        /// </summary>
        public int TotalRows
        {
            get
            {
                // Counts every row in the grid, not only the selected ones; compare with
                // SelectedRowCount for the "n selected, y total" text.
                return _grid.Rows.Count;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="grid">Grid control</param>
        /// <param name="statusLabel">StatusLabel control</param>
        /// <param name="limitImage">LimitImage control</param>
        /// <param name="limitLabel">LimitLabel control</param>
        public StatusStripGridComponents(ValnenixDataGridView grid,
                                            ToolStripStatusLabel statusLabel,
                                            ToolStripStatusLabel limitImage,
                                            ToolStripStatusLabel limitLabel)
        {
            // The row counts and data-limit flag read this grid live on each access, so they
            // follow its current state rather than a snapshot.
            _grid = grid;
            StatusLabel = statusLabel;
            LimitImage = limitImage;
            LimitLabel = limitLabel;
        }
    }
}
