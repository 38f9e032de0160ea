#region Includes

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.IO;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SharePoint;

#endregion



namespace Valnenix.PowerControls.SharePoint
{
    public partial class SharePointSaveAttachmentsDialog : Form
    {
        #region Event Handlers

        #region Dialog Event Handlers

        /// <summary>
        /// Attachments load before the path, so UpdateButtons at the end sees both the list and the
        /// final path text. Setting Text or SelectedIndex below also raises events that call
        /// UpdateButtons.
        /// </summary>
        private void SharePointSaveAttachmentsDialog_Load(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            // Load the list of attachments.
            LoadAttachmentsList();

            // Load the saved path combo box history.
            InitializeHistoryCombo();

            // Set combo box default value to the user's My Documents folder if there is no history.
            if (saveAttachmentsHistoryCombo.Items.Count == 0)
            {
                // With an empty history the path starts at the user's personal documents folder
                // rather than blank. OK can then enable as soon as an attachment is selected.
                saveAttachmentsHistoryCombo.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                saveAttachmentsHistoryCombo.SelectedIndex = 0;
            }

            UpdateButtons();

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        #endregion

        #region Control Event Handlers

        private void selectAllButton_Click(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            SelectAll(true);
            UpdateButtons();

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        private void clearAllButton_Click(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            SelectAll(false);
            UpdateButtons();

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        /// <summary>
        /// Order matters here. Path validation may prompt, create the folder and add it to history
        /// before the licence check runs, so a failed licence check leaves those in place.
        /// Selections are copied before DialogResult is set, because setting it closes the modal
        /// dialog.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            // Validate the save attachments path.
            if (ValidateSaveAttachmentsPath())
            {
                // Validate that the user is currently a licensed SharePoint user.
                if (!SharePointClmSecurity.ValidateLicensingAgentOnly(this,
                    StringExpander.ExpandTokenisedString(Resources.STR_AGENT_UMBRELLA_SHAREPOINT), PowerControlsAgent.UmbrellaSharePoint))
                {
                    // Returning without setting DialogResult keeps the dialog open.
                    return;
                }

                GetSelectedAttachments();

                DialogResult = DialogResult.OK;
            }

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            BrowseForSaveAttachmentsPath();

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        private void attachmentsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            UpdateButtons();

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        private void saveAttachmentsHistoryCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            UpdateButtons();

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        private void saveAttachmentsHistoryCombo_TextChanged(object sender, EventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            UpdateButtons();

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        private void saveAttachmentsHistoryCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            #region Preconditions
            #endregion

            #region Instrumentation
            #endregion

            #region Implementation

            // Marking the event handled discards any typed character that IsValidPathFileChar
            // rejects. Pasted text, autocomplete and the browse dialog skip this filter, so
            // ValidateSaveAttachmentsPath still checks for invalid characters.
            e.Handled = !DirectoryUtilities.IsValidPathFileChar(e.KeyChar);

            #endregion

            #region Postconditions
            #endregion

            #region Exception Handling
            #endregion
        }

        private void SharePointSaveAttachmentsDialog_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ShowHelp();

            // Cancelling keeps the form out of context-help cursor mode, because help is shown
            // straight away.
            e.Cancel = true;
        }

        private void SharePointSaveAttachmentsDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor that takes the SharePoint item whose attachments we want to save.
        /// </summary>
        /// <param name="item"><see cref="IPowerControlsObject"/> whose attachments we want to save locally.</param>
        /// <param name="helpProvider"><see cref="IHelpProvider"/> provides help for the dialog.</param>
        public SharePointSaveAttachmentsDialog(IPowerControlsObject item, IHelpProvider helpProvider)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Only SharePointItem objects are accepted; any other ObjectType is logged and
            // rejected with ArgumentException. This check does not prove the object implements
            // ISharePointItem. If it does not, LoadAttachmentsList shows an empty list.
            if (item.ObjectType == PowerControlsObjectType.Item)
            {
                this.item = item;
            }
            else
            {
                string errorDetails = string.Format("The ObjectType of 'item' is '{0}'.  This is not a supported ObjectType.", item.ObjectType.ToString());
                Logger.Write(errorDetails, TraceLevel.Error);
                throw new ArgumentException(errorDetails);
            }

            this.helpProvider = helpProvider;

            InitializeComponent();
        }

        #endregion



        #region Private Methods

        /// <summary>
        /// Update all the buttons on the form.
        /// </summary>
        private void UpdateButtons()
        {
            const string methodName = "SharePointSaveAttachmentsDialog.UpdateButtons";
            Logger.MethodStart(methodName);

            // OK needs at least one selected attachment and non-empty path text. Whitespace-only
            // text passes this check and is left to ValidateSaveAttachmentsPath.
            okButton.Enabled = attachmentsList.SelectedItems.Count > 0 && saveAttachmentsHistoryCombo.Text.Length > 0;
            // Select All has no such rule and stays enabled even when the list is empty.
            clearAllButton.Enabled = attachmentsList.SelectedItems.Count > 0;

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Initialize the history combo box from the last time we queried for the attachments.
        /// </summary>
        private void InitializeHistoryCombo()
        {
            const string methodName = "SharePointSaveAttachmentsDialog.InitializeHistoryCombo";
            Logger.MethodStart(methodName);

            // The provider must be set before LoadStrings, which fills the items from it. The name
            // passed here identifies this dialog's history.
            saveAttachmentsHistoryCombo.HistoryProvider = new HistoryComboProvider("SaveAttachmentsPathHistory");
            saveAttachmentsHistoryCombo.LoadStrings();

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Shows a folder dialog and prepopulates it with the path in the path combo box.
        /// </summary>
        private void BrowseForSaveAttachmentsPath()
        {
            const string methodName = "SharePointSaveAttachmentsDialog.BrowseForSaveAttachmentsPath";
            Logger.MethodStart(methodName);

            using (ValnenixFolderBrowserDialog dlg = new ValnenixFolderBrowserDialog())
            {
                string path = saveAttachmentsHistoryCombo.Text;

                // GetFullPath resolves a relative entry against the process current directory. For
                // example, "out" with current directory C:\Work becomes C:\Work\out. Empty text or
                // invalid characters make it throw, and the catch falls back to the personal
                // documents folder.
                try
                {
                    // Make sure the combo box text is indeed a valid path.
                    path = Path.GetFullPath(path);

                    // Set the initial directory of the browse dialog to the path in the path combo box.
                    if (Directory.Exists(path))
                    {
                        dlg.SelectedPath = path;
                    }
                    else
                    {
                        dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
                catch (Exception ex)
                {
                    // The path in the path combo box was not valid.
                    Logger.Write(String.Format("{0} : Error setting path for save attachments folder browse dialog '{1}'.", methodName, ex.Message));
                    dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                // Lets the user create the target folder from the browser, so a path picked there
                // normally exists by the time OK is pressed.
                dlg.ShowNewFolderButton = true;
                dlg.Description = StringExpander.ExpandTokenisedString(Resources.STR_SAVE_ATTACHMENTS_BROWSE_DESCRIPTION);
                // The chosen path only replaces the combo text. History is updated later, when OK
                // validates it.
                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    // Set the location the attached files will be saved to.
                    saveAttachmentsHistoryCombo.Text = dlg.SelectedPath;
                }
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Create the path where the attached files will be saved. Prompts the user before creating the path.
        /// </summary>
        /// <returns><c>true</c> if the user opts to create the path and the path was successfully created; otherwise <c>false</c>.</returns>
        private bool CreateSaveAttachmentsPath()
        {
            const string methodName = "SharePointSaveAttachmentsDialog.CreateSaveAttachmentsPath";
            Logger.MethodStart(methodName);

            // Declining the prompt returns false. Errors from CreateDirectory are not caught here;
            // ValidateSaveAttachmentsPath catches and reports them.
            var pathCreated = false;

            // Ask the user if we should create the directory.
            if (DialogResult.Yes ==
                MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_CREATETEMPPATH),
                    StringExpander.ExpandTokenisedString(Resources.STR_MISSING_PATH), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1))
            {
                // Create the new directory.
                DirectoryInfo newDir = DirectoryUtilities.CreateDirectory(saveAttachmentsHistoryCombo.Text);

                // Update the path descriptor to have the appropriate full path, which might be different from what
                // the user has specified.
                saveAttachmentsHistoryCombo.Text = newDir.FullName;

                pathCreated = true;
            }

            Logger.MethodEnd(methodName, pathCreated);

            return pathCreated;
        }

        /// <summary>
        /// Validate the save attachments path.
        /// </summary>
        /// <returns><c>true</c> if the path is valid; <c>false</c> otherwise.</returns>
        private bool ValidateSaveAttachmentsPath()
        {
            const string methodName = "SharePointSaveAttachmentsDialog.ValidateSaveAttachmentsPath";
            Logger.MethodStart(methodName);

            // Starts true, so any result the switch does not name passes, including a valid path.
            var pathIsValid = true;

            switch (DirectoryUtilities.IsValidPath(saveAttachmentsHistoryCombo.Text, FileAccess.ReadWrite))
            {
                case ValidPathResult.InvalidPathFormat:
                    // Inform the user that the path he has given is invalid.
                    MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_PROMPT_INVALIDPATH),
                        StringExpander.ExpandTokenisedString(Resources.STR_INVALID_PATH), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    pathIsValid = false;
                    break;
                case ValidPathResult.PathDoesNotExist:
                    // The two failures are reported differently. A declined prompt shows
                    // STR_CHOOSE_VALID_PATH_ERROR, while an exception during creation is logged
                    // and shows STR_CANNOT_CREATE_PATH_ERROR.
                    try
                    {
                        // Now give the user the option to create the path if he so desires.
                        if (!CreateSaveAttachmentsPath())
                        {
                            // Tell the user he has to choose a valid path.
                            MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_CHOOSE_VALID_PATH_ERROR),
                                StringExpander.ExpandTokenisedString(Resources.STR_MISSING_PATH), MessageBoxButtons.OK, MessageBoxIcon.Error);

                            pathIsValid = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The combo text is still what the user typed, because
                        // CreateSaveAttachmentsPath replaces it only after the directory exists.
                        Logger.Write(string.Format("{0} failed to create the path {1}.  Reason: {2}",
                            methodName, saveAttachmentsHistoryCombo.Text, ex.Message),
                            TraceLevel.Error);

                        MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_CANNOT_CREATE_PATH_ERROR),
                            StringExpander.ExpandTokenisedString(Resources.STR_MISSING_PATH), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        pathIsValid = false;
                    }
                    break;
                case ValidPathResult.UnauthorizedAccess:
                    MessageBox.Show(this, StringExpander.ExpandTokenisedString(Resources.STR_INACCESSIBLE_PATH_ERROR),
                        StringExpander.ExpandTokenisedString(Resources.STR_CAPTION_ACCESSDENIED), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    pathIsValid = false;
                    break;
            }

            if (pathIsValid)
            {
                // Only paths that passed validation, or were created just now, enter the history.
                saveAttachmentsHistoryCombo.UpdateHistoryStrings(false);
                // Read after any creation, so a newly created path is recorded in the full form
                // written back by CreateSaveAttachmentsPath.
                validPath = saveAttachmentsHistoryCombo.Text;
            }
            else
            {
                // Give focus to the control that needs to be focused on before the user may keep interacting.
                saveAttachmentsHistoryCombo.Focus();
            }

            Logger.MethodEnd(methodName);

            return pathIsValid;
        }

        /// <summary>
        /// Load the attachments list with the built-in attachments from the item.
        /// </summary>
        private void LoadAttachmentsList()
        {
            const string methodName = "SharePointSaveAttachmentsDialog.LoadAttachmentsList";
            Logger.MethodStart(methodName);

            // An item that does not implement ISharePointItem leaves the list empty, so OK can
            // never be enabled.
            var sharePointItem = item as ISharePointItem;
            if (sharePointItem != null)
            {
                IList<string> attachmentNames = sharePointItem.GetAttachmentNames();

                foreach (string attachmentName in attachmentNames)
                {
                    attachmentsList.Items.Add(attachmentName);
                }
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Select/Clear all attachments in the list.
        /// </summary>
        /// <param name="select"><c>true</c> to select all; <c>false</c> to clear all.</param>
        private void SelectAll(bool select)
        {
            const string methodName = "SharePointSaveAttachmentsDialog.SelectAll";
            Logger.MethodStart(methodName);

            // Each SetSelected raises SelectedIndexChanged, and so runs UpdateButtons, once per
            // item. The caller's own UpdateButtons call still covers an empty list.
            for (var i = 0; i < attachmentsList.Items.Count; i++)
            {
                attachmentsList.SetSelected(i, select);
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Get the list of selected attachments
        /// </summary>
        private void GetSelectedAttachments()
        {
            const string methodName = "SharePointSaveAttachmentsDialog.GetSelectedAttachments";
            Logger.MethodStart(methodName);

            // Built only on an accepted OK, just before the dialog closes. Non-string items are
            // skipped, but LoadAttachmentsList adds only strings, so none are dropped.
            selectedAttachments = new List<string>();

            foreach (var selectedAttachment in attachmentsList.SelectedItems)
            {
                var attachmentName = selectedAttachment as string;
                if (attachmentName != null)
                {
                    selectedAttachments.Add(attachmentName);
                }
            }

            Logger.MethodEnd(methodName);
        }

        private void ShowHelp()
        {
            helpProvider.ShowHelpTopic((int)(PowerControlsHelpTopic.SharePointSaveAttachmentsDialog));
        }

        #endregion



        #region Properties

        /// <summary>
        /// The valid path to save the attachments locally.
        /// </summary>
        public string SaveAttachmentsPath
        {
            // Null until ValidateSaveAttachmentsPath succeeds. Only a path this dialog created is
            // rewritten to its full form; an existing path is kept as typed.
            get
            {
                return validPath;
            }
        }

        /// <summary>
        /// The list of attachments the user selected to save locally.
        /// </summary>
        public ReadOnlyCollection<string> SelectedAttachments
        {
            get
            {
                // Read this only after ShowDialog returns OK, because the list is not created
                // until then.
                return selectedAttachments.AsReadOnly();
            }
        }

        #endregion



        #region Fields

        /// <summary>
        /// The <see cref="IPowerControlsObject"/> that is to have its attachments saved.  Must be of type
        /// <see cref="IPowerControlsObject"/> and implement <see cref="ISharePointItem"/>.
        /// </summary>
        private readonly IPowerControlsObject item;

        /// <summary>
        /// The valid path to save the attachments locally.
        /// </summary>
        private string validPath;

        /// <summary>
        /// The list of attachments the user selected to save locally.
        /// </summary>
        private List<string> selectedAttachments;

        /// <summary>
        /// The provider of help for this dialog.
        /// </summary>
        private readonly IHelpProvider helpProvider;

        #endregion
    }
}
