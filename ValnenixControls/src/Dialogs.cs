using System;
using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// The folder picker used by the programs.
    /// </summary>
    public class ValnenixFolderBrowserDialog : IDisposable
    {
        private readonly FolderBrowserDialog myDialog = new FolderBrowserDialog();

        public string SelectedPath
        {
            get { return myDialog.SelectedPath; }
            set { myDialog.SelectedPath = value; }
        }

        public string Description
        {
            get { return myDialog.Description; }
            set { myDialog.Description = value; }
        }

        public bool ShowNewFolderButton
        {
            get { return myDialog.ShowNewFolderButton; }
            set { myDialog.ShowNewFolderButton = value; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return myDialog.ShowDialog(owner);
        }

        public void Dispose()
        {
            myDialog.Dispose();
        }
    }

    /// <summary>
    /// Gives a dialog the common settings of the programs' dialogs.
    /// </summary>
    public static class ValnenixDefaultDlg
    {
        /// <param name="form">The dialog.</param>
        /// <param name="acceptButton">Pressed by Enter.</param>
        /// <param name="cancelButton">Pressed by Esc.</param>
        /// <param name="sizable">Whether the user can resize the dialog.</param>
        /// <param name="helpButton">Whether the caption shows the "?" help button.</param>
        /// <param name="startPosition">Where the dialog opens.</param>
        public static void Setup(Form form, Button acceptButton, Button cancelButton, bool sizable, bool helpButton, FormStartPosition startPosition)
        {
            form.AcceptButton = acceptButton;
            form.CancelButton = cancelButton;
            form.FormBorderStyle = sizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            form.HelpButton = helpButton;
            form.StartPosition = startPosition;
        }
    }

    /// <summary>
    /// The programs' link label: underlined while the pointer is over it.
    /// </summary>
    public class CustomLinkLabel : LinkLabel
    {
        public CustomLinkLabel()
        {
            LinkBehavior = LinkBehavior.HoverUnderline;
        }
    }

    /// <summary>
    /// Builds the address of the product's feedback page for one place in the program.
    /// </summary>
    public static class UserFeedbackUrlGenerator
    {
        /// <summary>
        /// The places in the programs that link to the feedback page.
        /// </summary>
        public enum OperationId
        {
            ReadLogFiles,
            AboutScreenEnvRecoverSqlDatabase,
            ProcessCanceledDuringTransaction,
            UpgradeToSubscriptionEdition,
            UpgradeTo2019,
            UpgradeTo2016,
            CopySiteCollectionToSite,
            CopySiteCollectionToTargetRoot,
            SHAREPOINT_ABOUT
        }

        /// <summary>
        /// root?product=..&amp;version=..&amp;operation=.. with each value escaped; the root's own
        /// query, if any, is kept.
        /// </summary>
        public static Uri GenerateUrl(string root, string product, string version, OperationId operationId)
        {
            UriBuilder builder = new UriBuilder(root);
            string query = builder.Query.TrimStart('?');
            string added = "product=" + Uri.EscapeDataString(product ?? string.Empty)
                           + "&version=" + Uri.EscapeDataString(version ?? string.Empty)
                           + "&operation=" + Uri.EscapeDataString(operationId.ToString());
            builder.Query = string.IsNullOrEmpty(query) ? added : query + "&" + added;
            return builder.Uri;
        }
    }
}
