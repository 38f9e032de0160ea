/*
 * A dialog that, when loaded, asks the network for announcing SQL Server instances through
 * SqlDataSourceEnumerator and lists their names sorted. OK is enabled only while an item is
 * selected, and a double-click on a selected item confirms at once. SelectedSqlServer gives the
 * picked name, or an empty string when none is selected. If enumeration fails, the error is logged
 * and the list stays empty.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Valnenix.Logging;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    /// <summary>
    /// Lists the SQL Servers that announce themselves on the network, so one can be picked.
    /// </summary>
    public class BrowseForMoreSqlServersForm : Form
    {
        private readonly ILog logger;
        private readonly ListBox serversListBox;
        private readonly Button okButton;

        public BrowseForMoreSqlServersForm(ILog logger)
        {
            this.logger = logger;
            Text = "Browse for SQL Servers";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 300);

            var label = new Label { Text = "&Servers found on the network:", Location = new Point(12, 10), Size = new Size(336, 18) };
            serversListBox = new ListBox { Name = "serversListBox", Location = new Point(12, 30), Size = new Size(336, 222) };
            // OK starts disabled and is enabled by the selection handler.
            okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(182, 264), Size = new Size(80, 25), Enabled = false };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(268, 264), Size = new Size(80, 25) };
            serversListBox.SelectedIndexChanged += (s, e) => okButton.Enabled = serversListBox.SelectedItem != null;
            // A double-click with nothing selected does nothing; setting DialogResult closes the
            // modal form.
            serversListBox.DoubleClick += (s, e) => { if (serversListBox.SelectedItem != null) DialogResult = DialogResult.OK; };

            Controls.AddRange(new Control[] { label, serversListBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // Enumeration waits for Load, so constructing the form does not block and the list
            // fills only once the form is shown.
            Load += (s, e) => LoadServers();
        }

        public string SelectedSqlServer
        {
            get { return serversListBox.SelectedItem as string ?? string.Empty; }
        }

        private void LoadServers()
        {
            try
            {
                // Dispose restores the cursor even if enumeration throws.
                using (new WaitCursorScope(this))
                {
                    // GetDataSources blocks until the network query returns.
                    DataTable servers = SqlDataSourceEnumerator.Instance.GetDataSources();
                    // A row with server SRV and instance SQLEXPRESS becomes "SRV\SQLEXPRESS"; a
                    // DBNull or empty instance gives only the server name. Sorting ignores case.
                    var names = servers.Rows.Cast<DataRow>()
                        .Select(r => r["InstanceName"] is string && ((string)r["InstanceName"]).Length > 0
                                         ? r["ServerName"] + "\\" + r["InstanceName"]
                                         : r["ServerName"].ToString())
                        .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                        .ToArray();
                    serversListBox.Items.AddRange(names);
                }
            }
            catch (Exception ex)
            {
                // No enumeration on this platform or network: the list stays empty.
                logger.Error("BrowseForMoreSqlServersForm: the servers could not be listed. " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Dispose sets the default cursor, not the one shown before.
        /// </summary>
        private sealed class WaitCursorScope : IDisposable
        {
            private readonly Control control;

            public WaitCursorScope(Control control)
            {
                this.control = control;
                control.Cursor = Cursors.WaitCursor;
            }

            public void Dispose()
            {
                control.Cursor = Cursors.Default;
            }
        }
    }
}
