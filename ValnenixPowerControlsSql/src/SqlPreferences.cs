/*
 * Edits user preferences in a modal dialog: four check boxes mapped to Settings.Default flags,
 * plus a temp-folder path kept in a history combo box. The constructor copies settings into the
 * controls, and Load then attaches the history provider and loads saved paths. A change flag, set
 * by the control events, enables Apply. Apply and closing with OK both check the temp path with
 * SqlStaticFunctions.IsTempPathValid before writing settings back, and an invalid path blocks the
 * save. Closing by any other way does not write.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Valnenix.PowerControls.Types.General;
using Valnenix.Logging;
using Valnenix.Controls;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.Sql.DataWizard;
using Valnenix.PowerControls.Sql.Properties;

#pragma warning disable 1591
namespace Valnenix.PowerControls.Sql
{
    public partial class SqlPreferences : Form
    {
        /// <summary>
        /// Set by every check-box and temp-path event and cleared after loading or saving;
        /// SetControlStates copies it to the Apply button.
        /// </summary>
        private bool mySettingsChanged = false; //only check for changes since property not instantiated.
        private IHelpProvider helpProvider;
        private readonly ILog logger;

        private SqlPreferences( IHelpProvider helpProvider )
            : base()
        {
            // Controls must exist before GetPreferenceValues writes to them.
            this.InitializeComponent();

            this.helpProvider = helpProvider;
            logger = LogManager.GetLogger( typeof( SqlPreferences ) );
            ValnenixDefaultDlg.Setup( this, this.btnOk, this.btnCancel, false, true, FormStartPosition.CenterParent );

            // Loading the values fires CheckStateChanged and TextChanged, which set the change
            // flag. GetPreferenceValues clears it again, and SetControlStates then starts Apply
            // disabled.
            GetPreferenceValues();
            SetControlStates();
        }

        protected void ShowHelp()
        {
            helpProvider.ShowHelpTopic( (int)HelpFile.Contents.PreferencesDialog );
        }

        internal static bool ShowPreferences( IHelpProvider helpProvider )
        {
            SqlPreferences preferencesDlg = new SqlPreferences(helpProvider);
            // True only when the dialog closed with OK, which FormClosing allows only after the
            // path is valid and the settings are written.
            return ( preferencesDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK );
        }

        private void GetPreferenceValues()
        {
            this.cbRunWizardOnStart.Checked = Settings.Default.RunWizardOnStartUp;
            this.cbNoLogSpecified.Checked = Settings.Default.ShowWarningNoLogsSpecified;
            this.cbCheckForDuplicates.Checked = Settings.Default.CheckForDuplicates;
            this.cbReferentialIntegrity.Checked = Settings.Default.ShowWarningReferentialIntegrity;

            this.AddTempPath( Settings.Default.TempPath );
            // A saved path that is empty or whitespace is replaced by the default temp path.
            if ( string.IsNullOrWhiteSpace( this.tempFileComboBox.Text ) )
            {
                // Set a default.
                this.AddTempPath( SqlStaticFunctions.GetDefaultTempPath() );
            }

            // Undoes the flag set by the control events fired while the values were loaded above.
            mySettingsChanged = false;
        }

        private void PutPreferenceValues()
        {
            Settings.Default.RunWizardOnStartUp = this.cbRunWizardOnStart.Checked;
            Settings.Default.ShowWarningNoLogsSpecified = this.cbNoLogSpecified.Checked;
            Settings.Default.CheckForDuplicates = this.cbCheckForDuplicates.Checked;
            Settings.Default.ShowWarningReferentialIntegrity = this.cbReferentialIntegrity.Checked;

            // Adds the current text to the history before the text itself is stored as TempPath.
            this.tempFileComboBox.UpdateHistoryStrings( false );
            Settings.Default.TempPath = this.tempFileComboBox.Text;

            // Cleared so that Apply disables itself after a save.
            mySettingsChanged = false;
        }

        private void SetControlStates()
        {
            this.btnApply.Enabled = mySettingsChanged;
        }

        private void SqlPreferences_Load(object sender, EventArgs e)
        {
            this.SetTempFileDirectoryControl();
        }

        private void SqlPreferences_FormClosing( object sender, FormClosingEventArgs e )
        {
            // Only an OK close saves. Cancel or the close box leave Settings.Default unchanged.
            if ( this.DialogResult == System.Windows.Forms.DialogResult.OK )
            {
                if ( !SqlStaticFunctions.IsTempPathValid( this.tempFileComboBox.Text, this ) )
                {
                    // Keeps the dialog open so the user can correct the path; nothing is saved.
                    e.Cancel = true;
                    return;
                }

                PutPreferenceValues();
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // An invalid path stops Apply; the change flag stays set, so Apply remains enabled.
            if ( !SqlStaticFunctions.IsTempPathValid( this.tempFileComboBox.Text, this ) )
            {
                return;
            }

            PutPreferenceValues();
            SetControlStates();
        }

        private void CheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            mySettingsChanged = true;
            SetControlStates();
        }

        private void SqlPreferences_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            ShowHelp();
            // Cancelling stops the standard context-help mode, so the button opens the help topic
            // directly.
            e.Cancel = true;
        }

        private void SqlPreferences_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        private void tempFileBrowse_Click(object sender, EventArgs e)
        {
            BrowseForTempPath();
        }

        private void tempFileComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            mySettingsChanged = true;
            SetControlStates();
        }

        private void tempFileComboBox_TextChanged(object sender, EventArgs e)
        {
            mySettingsChanged = true;
            SetControlStates();
        }

        private void BrowseForTempPath()
        {
            using ( ValnenixFolderBrowserDialog folderBrowserDlg = new ValnenixFolderBrowserDialog() )
            {
                // Seeds the folder browser with the typed path if it exists, otherwise the
                // default. An empty string after a failure is replaced by the default just below.
                folderBrowserDlg.SelectedPath = this.GetSelectedTempPath( this.tempFileComboBox.Text );
                if ( string.IsNullOrWhiteSpace( folderBrowserDlg.SelectedPath ))
                {
                    folderBrowserDlg.SelectedPath = SqlStaticFunctions.GetDefaultTempPath();
                }
                folderBrowserDlg.ShowNewFolderButton = true;
                folderBrowserDlg.Description = StringExpander.ExpandTokenisedString( Resources.STR_TEMPPATH_DESCRIPTION );
                if ( System.Windows.Forms.DialogResult.OK == folderBrowserDlg.ShowDialog( this ) )
                {
                    this.AddTempPath( folderBrowserDlg.SelectedPath );
                    // After a folder is picked, selects the first combo entry. This also fires
                    // SelectedIndexChanged, which marks the settings changed.
                    this.tempFileComboBox.SelectedIndex = 0;
                }
            }
        }

        private string GetSelectedTempPath( string path )
        {
            try
            {
                // GetFullPath throws on input such as an empty string. For example, an empty combo
                // text raises ArgumentException, and the method then returns an empty string.
                path = Path.GetFullPath( path ); // Get a valid path without excess whitespace.
                if ( !Directory.Exists( path ))
                {
                    // A well-formed path that does not exist falls back to the default temp path,
                    // not to an empty string.
                    return SqlStaticFunctions.GetDefaultTempPath();
                }
                return path;
            }
            catch ( Exception ex )
            {
                logger.LogException( ex );
                // The empty result tells BrowseForTempPath to use the default path.
                return "";
            }
        }

        private void AddTempPath( string dir )
        {
            // Setting Text fires TextChanged, which marks the settings changed.
            this.tempFileComboBox.Text = dir;
            this.tempFileComboBox.UpdateHistoryStrings( false );
        }

        private void SetTempFileDirectoryControl()
        {
            // The provider is attached only here, in Load, under the "TempFileHistory" key. The
            // designer leaves it null, so history calls made from the constructor run without it.
            this.tempFileComboBox.HistoryProvider = new HistoryComboProvider( "TempFileHistory" );
            this.tempFileComboBox.LoadStrings();

            // With no saved history the default temp path is added; otherwise the first history
            // entry is selected.
            if ( this.tempFileComboBox.Items.Count == 0 )
            {
                this.AddTempPath( SqlStaticFunctions.GetDefaultTempPath() );
            }
            else
            {
                this.tempFileComboBox.SelectedIndex = 0;
            }
        }
    }
}
