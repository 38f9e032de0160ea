using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Valnenix.Diagnostics;
using Valnenix.Data.SqlLib;
using Valnenix.Controls;
using Valnenix.IO;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.Help.HelpProvider;
using Valnenix.Data;
using Valnenix.PowerControls.Controls.DataWizard;

namespace Valnenix.PowerControls.SharePoint
{
	/// <summary>
	/// Wizard page for selecting the source database files and the temporary path.
	/// </summary>
	public class OpenSourcePage : WizardPageBase
	{
		/// <summary>
		/// databaseGuid, primaryFile and playLogs are filled in by HaveCompleteFileset and read by
		/// PrepareConnectionStringBuilder, so the check has to run before the connection is
		/// prepared.
		/// </summary>
		protected Guid databaseGuid = Guid.Empty;
		protected string primaryFile = String.Empty;
		protected bool playLogs = true;
		/// <summary>
		/// The key path and password stay null until the key form returns OK. They are cleared
		/// again when the form is cancelled.
		/// </summary>
		private string keyFilePath = null;
		private string keyPassword = null;        
		private readonly IAppTempPathProvider appTempPathProvider;

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private OpenFileDialog ofd;
		private ToolTip toolTip;
		private Label headerLabel;
		protected Label descriptionLabel;
		private GroupBox sourceFilesGroupBox;
		private Button buttonRemove;
		private Button buttonAdd;
		protected ListBox listBoxSourceFiles;
		private GroupBox tempFilePathGroupBox;
		protected HistoryComboBox tempFileComboBox;
		private Button tempFileBrowse;

		public OpenSourcePage(IHelpProvider helpProvider)
			: base(helpProvider)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			appTempPathProvider = new AppTempPathProvider();
		}

		public override int OnWizardBack()
		{
			const string METHOD_NAME = "OpenSourcePage.OnWizardBack";
			Logger.MethodStart(METHOD_NAME);

			Logger.MethodEnd(METHOD_NAME);

			return base.OnWizardBack();
		}

		public override int OnWizardSkip()
		{
			const string METHOD_NAME = "OpenSourcePage.OnWizardSkip";
			Logger.MethodStart(METHOD_NAME);

			((DataWizardForm)WizardMain).SourceConnection = null;

			Logger.MethodEnd(METHOD_NAME);

			return base.OnWizardSkip();
		}	

		public override void OnWizardClosing(System.Windows.Forms.DialogResult res)
		{
			const string METHOD_NAME = "OpenSourcePage.OnWizardClosing";
			Logger.MethodStart(METHOD_NAME);

			// The temp path goes into the history only when the wizard finishes with OK and this
			// page was not skipped.
			if (res == DialogResult.OK && !PageSkipped)
			{
				// store the paths that we used
				tempFileComboBox.UpdateHistoryStrings(false);
			}

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Initialises the page with general source helpText information
		/// </summary>
		/// <param name="descriptionText">the display string</param>
		protected void Init(string descriptionText)
		{
			const string METHOD_NAME = "OpenSourcePage::Init";
			Logger.MethodStart(METHOD_NAME);

			this.descriptionLabel.Text = descriptionText;
			// This page uses help topic 1037.
			this.helpTopicId = 1037;

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Checks that the user has entered all of the needed items.
		/// </summary>
		/// <returns>true if the page is ok</returns>
		protected bool ValidateForm()
		{
			const string METHOD_NAME = "OpenSourcePage::ValidateForm";
			Logger.MethodStart(METHOD_NAME);

			bool result = true;

			// An empty list is refused before the temp path is checked, so the user sees only one
			// message at a time.
			if (this.listBoxSourceFiles.Items.Count == 0)
			{
				MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_ERROR_MISSINGSOURCEFILES), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_SOURCEFILES), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				result = false;
			}

			// validate the temporary path
			if (result)
			{
				result = ValidateTempPath(this.tempFileComboBox.Text);
				if (!result)
				{
					this.tempFileComboBox.Focus();
				} // end if
			} // end if

			// check if all the required files are there
			// note: if user canceled an operation then file sets will no longer validate
			//		 return false to the validate to display the page again
			if (result)
			{
				// The file-set check runs last because it may show several dialogs, including the
				// key form, and should only run once the list and temp path are acceptable.
				result = HaveCompleteFileset();
				if (!result)
				{
					this.buttonAdd.Focus();
				} // end if
			} // end if

			Logger.MethodEnd(METHOD_NAME, result);
			return result;
		}

		protected bool ValidateTempPath(string tempPathToCheck)
		{
			const string METHOD_NAME = "OpenSourcePage::ValidateTempPath";

			bool result = true;

			// Any result not handled here, including a valid path, leaves result true.
			switch (DirectoryUtilities.IsValidPath(tempPathToCheck, FileAccess.ReadWrite))
			{
				case ValidPathResult.InvalidPathFormat:
				{
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_INVALIDPATH), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDTEMPPATH), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
					break;
				}
				case ValidPathResult.PathDoesNotExist:
				{
					try
					{
						// An empty argument makes CreateTempPath fall back to the combo text,
						// which is the path being checked here. It returns false when the user
						// answers No, and throws if creating the folder fails.
						result = CreateTempPath("");
						if (!result)
						{
							MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_MISSINGTEMPPATH), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_MISSINGTEMPPATH), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						} // end if
					}
					catch (Exception e)
					{
						Logger.Write(String.Format("{0} failed to create temp path {1}.  Reason: {2}", METHOD_NAME, tempPathToCheck, e.Message), TraceLevel.Error);
						MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_CREATETEMPPATHERROR), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_MISSINGTEMPPATH), MessageBoxButtons.OK, MessageBoxIcon.Error);
						result = false;					
					} // end try

					break;
				}
				case ValidPathResult.UnauthorizedAccess:
				{
					MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_PATHACCESSDENIED), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_ACCESSDENIED), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
					break;
				}
			} // end switch

			return result;
		}

		/// <summary>
		/// Checks that all the correct files are there (mdf, ldf, ndf)
		/// Attempts to populate the <databaseGuid> for use in the next page
		/// Logging replay is either ON or OFF.  If set to be ON, we check that log files are present
		/// </summary>
		protected bool HaveCompleteFileset()
		{
			const string METHOD_NAME = "OpenSourcePage::HaveCompleteFileset";
			Logger.MethodStart(METHOD_NAME);

			bool result = false;
			// These locals receive the out values of LoadFiles. databaseGuid shadows the field,
			// which is why the field is assigned through this.
			Guid databaseGuid;
			DatabaseVersion databaseVersion;
			int backupFileCount;
			int logFileCount;
			int databaseFileCount;
			string primaryDatabaseFile;

			try
			{
				var selectedFiles = new List<string>();

				foreach (object item in listBoxSourceFiles.Items)
				{
					var path = item as string;
					if (!File.Exists(path))
					{
						// A listed file that has been deleted or moved since it was added is
						// reported through the FileNotFoundException handler below, with its path.
						throw new FileNotFoundException("File not found.", path);
					}

					selectedFiles.Add(path);
				}

				// LoadFiles reports problems as exceptions. Each type is caught below, and each
				// handler except the key retry leaves result false.
				SqlLibFileVerifier.LoadFiles(
					selectedFiles, 
					false,
					out databaseGuid, 
					out databaseVersion, 
					out backupFileCount, 
					out logFileCount, 
					out databaseFileCount, 
					out primaryDatabaseFile,
					keyFilePath,
					keyPassword);

				this.databaseGuid = databaseGuid;
				primaryFile = primaryDatabaseFile;

				// playLogs is reset from the settings on every successful load, so a false left
				// over from an earlier file set without logs does not stick.
				playLogs = Properties.Settings.Default.PlayLogs;  // Everything is fine => use the settings value

				if (logFileCount == 0)
				{
					// no log files were found
					Logger.Write(METHOD_NAME + " failed to find any log files", TraceLevel.Verbose);

					// With no log files there is nothing to replay. This overrides the setting,
					// and PrepareConnectionStringBuilder then picks the NoLogs mode.
					playLogs = false; // there are no logs => ignore the settings value

					if (Properties.Settings.Default.ShowWarningNoLogsSpecified)
					{
						// show the warning
						var dialog = new DoNotShowAgainMessageBox();
						// The second button is the default, so pressing Enter does not accept the
						// missing logs. Any result other than OK leaves result false, and the page
						// stays open.
						if (DialogResult.OK == dialog.Show(
							this,
							StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_MISSINGLOGFILES),
							StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_MISSINGLOGFILES),
							MessageBoxIcon.Warning,
							MessageBoxDefaultButton.Button2))
						{
							Logger.Write(METHOD_NAME + " user continued w/o log files.", TraceLevel.Verbose);

							result = true;

							// They agree => update the settings and carry on as normal
							Properties.Settings.Default.ShowWarningNoLogsSpecified = !dialog.CheckedState;
						} // end if
					}
					else
					{
						// No warning and 0 log files show => carry on
						Logger.Write(METHOD_NAME + " continuing w/o log files.", TraceLevel.Verbose);
						result = true;
					} // end if
				}
				else
				{
					result = true;
				} // end if
			}
			catch (SqlLibDbGuidMismatchException ex)
			{
				Logger.Fail(METHOD_NAME + " " + ex.Message, false);

				MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_INCONSISTENTDBFILES), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INCONSISTENTDBFILES), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (SqlLibInvalidDatabaseFileException ex)
			{
				Logger.Fail(METHOD_NAME + " " + ex.Message, false);

				MessageBox.Show(this, String.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_INVALIDDATABASEFILE), ex.Message), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_INVALIDDATABASEFILE), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (SqlLibMissingDatabaseFilesException ex)
			{
				Logger.Fail(METHOD_NAME + " " + ex.Message, false);

				MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_MISSINGDATABASEFILES), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_MISSINGDATABASEFILES), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (SqlLibPrivateKeyFileException ex)
			{
				if (ShowKeyForm())
				{
					// A key error means the files need a key file. If the user supplies one, the
					// whole check runs again with the new key. Each further rejection lands back
					// here and shows the key form again, so the loop ends only when the files load
					// or the user closes the form without OK.
					result = HaveCompleteFileset();
				}
				else
				{
					Logger.Fail(METHOD_NAME + " " + ex.Message, false);
				}
			}
			catch (NotSupportedException ex)
			{
				Logger.Fail(METHOD_NAME + " " + ex.Message, false);

				MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_UNSUPPORTEDDATABASEVERSION), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_UNSUPPORTEDDATABASEVERSION), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (FileNotFoundException ex)
			{
				Logger.Fail(METHOD_NAME + " " + ex.Message + " " + ex.FileName, false);

				MessageBox.Show(this, String.Format(StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_SOURCEFILENOTFOUND), ex.FileName), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_FILENOTFOUND), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			Logger.MethodEnd(METHOD_NAME, result);

			return result;
		}

		/// <summary>
		/// Returns true only when the user confirms the key form with OK, and the new key is stored
		/// for the retry.
		/// </summary>
		protected bool ShowKeyForm()
		{
			using (var keyForm = new SPPrivateKeyForm())
			{
				// A key path already set means LoadFiles rejected that key. The form is pre-filled
				// with the previous values and the user is told they were wrong before the form
				// opens.
				if (keyFilePath != null)
				{
					keyForm.SetKeyData(keyFilePath, keyPassword);
					MessageBox.Show(this, "Provided wrong file or password", "Key file error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				keyForm.ShowDialog(); //to show the dialog box             

				if (keyForm.DialogResult == DialogResult.OK)
				{
					keyFilePath = keyForm.keyFilePath;
					keyPassword = keyForm.keyPassword;

					return true;
				}
				else if (keyForm.DialogResult == DialogResult.Cancel)
				{
					keyFilePath = null;
					keyPassword = null;
				}
			}

			return false;
		}

		/// <summary>
		/// Attempts to pop up a messagebox to ask user to create a temporary path.  If accepted,
		/// the user is returned true, otherwise - false.
		/// </summary>
		/// <param name="path">the path to create</param>
		/// <returns>true if the user chose Yes</returns>
		protected bool CreateTempPath([Optional]string path)
		{
			const string METHOD_NAME = "OpenSourcePage::CreateTempPath";
			Logger.MethodStart(METHOD_NAME);

			bool result = false;

			if (MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_PROMPT_CREATETEMPPATH), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_MISSINGTEMPPATH), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				var newdir = String.IsNullOrWhiteSpace(path) ? tempFileComboBox.Text : path;
				DirectoryInfo di = DirectoryUtilities.CreateDirectory(newdir);
				this.tempFileComboBox.Text = di.FullName;
				result = true;
			} // end if

			Logger.MethodEnd(METHOD_NAME, result);
			return result;
		}

		/// <summary>
		/// Sets the temporary file path based upon stored values or not.
		/// </summary>
		protected void SetTempFileDirectoryControl()
		{
			const string METHOD_NAME = "OpenSourcePage::SetTempFileDirectoryControl";
			Logger.MethodStart(METHOD_NAME);

			this.tempFileComboBox.HistoryProvider = new HistoryComboProvider("TempFileHistory");
			this.tempFileComboBox.LoadStrings();

			string storedPath = ((DataWizardForm)WizardMain).TempPath;
			if (String.IsNullOrEmpty(storedPath))
			{
				// With no stored path, the first history entry is used. The default temp folder is
				// used only when the history is empty.
				if (this.tempFileComboBox.Items.Count == 0)
				{
					this.AddTempPath(DefaultTempPath);
				}
				else
				{
					this.tempFileComboBox.SelectedIndex = 0;
				} // end if
			}
			else if (WizardMain.Path != WizardPath.SourceOnlyAutoClose || Directory.Exists(storedPath) || CreateTempPath(storedPath))
			{
				this.AddTempPath(storedPath);
			} // end if

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Shows the open file dialog to enter the source files (databases, logs)
		/// </summary>
		protected void SelectSourceFiles()
		{
			const string METHOD_NAME = "OpenSourcePage::SelectSourceFiles";
			Logger.MethodStart(METHOD_NAME);

			ofd.Reset();
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;
			ofd.Multiselect = true;
			ofd.RestoreDirectory = true;
			// Reset does not remove event handlers. The handler is attached just for this dialog
			// and detached afterwards, so repeated Add clicks do not process the files twice.
			ofd.FileOk += ofd_FileOk;

			ofd.Filter = StringExpander.ExpandTokenisedString(Properties.Resources.STR_SOURCE_FILE_FILTER);
			ofd.InitialDirectory = GetLastSourceDirectory();

			ofd.ShowDialog(this);

			ofd.FileOk -= ofd_FileOk;

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Processes the selected files from the open file dialog.
		/// If the source db files are already in the list, it does nothing.
		/// </summary>
		/// <param name="e"></param>
		protected void ProcessSelectedFiles(System.ComponentModel.CancelEventArgs e)
		{
			const string METHOD_NAME = "OpenSourcePage::ProcessSelectedFiles";
			Logger.MethodStart(METHOD_NAME);

			if (ofd.FileNames.Length == 0)
			{
				Logger.MethodEnd(METHOD_NAME, "No files selected");
				return;
			} // end if

			// save the directory we last used
			string dir = ofd.FileNames[0].Substring(0, ofd.FileNames[0].LastIndexOf(Path.DirectorySeparatorChar));
			SaveLastSourceDirectory(dir);

			// add the files that the user selected
			foreach (string fileName in ofd.FileNames)
			{
				// Files already listed are skipped, so selecting the same file twice adds it once.
				if (this.listBoxSourceFiles.FindStringExact(fileName) == -1)
				{
					this.listBoxSourceFiles.Items.Add(fileName);
				} // end if
			} // end if

			SetControlStates();
			Logger.MethodEnd(METHOD_NAME);
		}

		protected void SaveLastSourceDirectory(string dir)
		{
			const string METHOD_NAME = "OpenSourcePage::SaveLastSourceDirectory";
			Logger.MethodStart(METHOD_NAME, dir);

			Properties.Settings.Default.LastSourceFileDirectory = dir;
			Properties.Settings.Default.Save();

			Logger.MethodEnd(METHOD_NAME);
		}

		protected string GetLastSourceDirectory()
		{
			const string METHOD_NAME = "OpenSourcePage::GetLastSourceDirectory";
			Logger.MethodStart(METHOD_NAME);

			string dir = Properties.Settings.Default.LastSourceFileDirectory;

			// A missing or deleted last folder falls back to the user's Documents folder.
			if (String.IsNullOrEmpty(dir) || !Directory.Exists(dir))
			{
				dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			} // end if

			Logger.MethodEnd(METHOD_NAME, dir);
			return dir;
		}

		/// <summary>
		/// Handles the removal of the source files
		/// </summary>
		protected void RemoveSelectedFiles()
		{
			const string METHOD_NAME = "OpenSourcePage::RemoveSelectedFiles";
			Logger.MethodStart(METHOD_NAME);

			try
			{
				// confirm removal
				if (DialogResult.Yes == MessageBox.Show(this, StringExpander.ExpandTokenisedString(Properties.Resources.STR_FILE_REMOVAL_CONFIRMATION), StringExpander.ExpandTokenisedString(Properties.Resources.STR_CAPTION_SOURCE_REMOVAL), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					this.listBoxSourceFiles.BeginUpdate();
					// The selection is copied first because removing items changes SelectedItems
					// while it is being walked.
					object[] selItems = new object[this.listBoxSourceFiles.SelectedItems.Count];
					this.listBoxSourceFiles.SelectedItems.CopyTo(selItems, 0);
					foreach (object o in selItems)
					{
						this.listBoxSourceFiles.Items.Remove(o);
					}
					SetControlStates();
				} // end if
			}
			finally
			{
				// EndUpdate runs in finally so the list box always resumes drawing, even when a
				// removal throws.
				this.listBoxSourceFiles.EndUpdate();
			}

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Sets the user defined temporary file path.
		/// </summary>
		protected void BrowseForTempPath()
		{
			const string METHOD_NAME = "OpenSourcePage::BrowseForTempPath";
			Logger.MethodStart(METHOD_NAME);

			using (ValnenixFolderBrowserDialog fbd = new ValnenixFolderBrowserDialog())
			{
				string tmpPath = this.tempFileComboBox.Text;

				try
				{
					// GetFullPath throws on empty or malformed text. The catch falls back to the
					// default temp path.
					tmpPath = Path.GetFullPath(tmpPath);

					if (Directory.Exists(tmpPath))
					{
						fbd.SelectedPath = tmpPath;
					}
					else
					{
						fbd.SelectedPath = DefaultTempPath;
					} // end if
				}
				catch (Exception e)
				{
					Logger.Write(METHOD_NAME + " : Error setting path for tempfolder browse dialog '" + e.Message + "'.");
					fbd.SelectedPath = DefaultTempPath;
				} // end try..catch

				fbd.ShowNewFolderButton = true;
				fbd.Description = StringExpander.ExpandTokenisedString(Properties.Resources.STR_TEMPPATH_DESCRIPTION);
				if (fbd.ShowDialog(this) == DialogResult.OK)
				{
					AddTempPath(fbd.SelectedPath);
					// After a successful browse, the first history entry is selected.
					this.tempFileComboBox.SelectedIndex = 0;
				} // end if
			}

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Adds (puts) the dir in the combo's TextBox entry.
		/// </summary>
		/// <param name="dir">the menu item location</param>
		protected void AddTempPath(string dir)
		{
			const string METHOD_NAME = "OpenSourcePage::AddTempPath";
			Logger.MethodStart(METHOD_NAME);

			this.tempFileComboBox.Text = dir;
			// Writing the path into the history keeps it in the combo's list for the next run.
			this.tempFileComboBox.UpdateHistoryStrings(false);

			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Sets the validity of the form (error provider.
		/// </summary>
		protected void SetControlStates()
		{
			const string METHOD_NAME = "OpenSourcePage::SetControlStates";
			Logger.MethodStart(METHOD_NAME);

			// only access encapsulated object if we have one
			if (this.WizardMain != null)
			{
				// Next stays disabled until at least one source file is listed and the temp path
				// text is not empty. Whether the path itself is valid is checked later, in
				// ValidateForm.
				this.WizardMain.NextButton.Enabled = this.listBoxSourceFiles.Items.Count > 0 && this.tempFileComboBox.Text != String.Empty;
				this.buttonRemove.Enabled = this.listBoxSourceFiles.SelectedItems.Count > 0;
			}
			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Attempts to extract a folder location from the specified IDataObject
		/// </summary>
		/// <param name="dragData">the current drag and drop data object</param>
		/// <returns>a valid folder name or null</returns>
		protected string GetFolderFromDrag(IDataObject dragData)
		{
			const string METHOD_NAME = "OpenSourcePage.GetFolderFromDrag";
			Logger.MethodStart(METHOD_NAME, dragData);

			string dragDir = null; // assume it is a file

			if (dragData.GetDataPresent(DataFormats.FileDrop, false))
			{
				string[] items = (string[])dragData.GetData(DataFormats.FileDrop);
				// Only the first dropped item is considered, and only if it is an existing folder.
				// Files or empty drops give null.
				if (items.Length > 0 && Directory.Exists(items[0]))
				{
					dragDir = items[0];
				} // end if
			} // end if

			Logger.MethodEnd(METHOD_NAME);
			return dragDir;
		}

		protected void PrepareConnectionStringBuilder(MdfSqlLibConnectionStringBuilder cb)
		{
			var METHOD_NAME = "OpenSourcePage.PrepareConnectionStringBuilder";
			Logger.MethodStart(METHOD_NAME);

			cb.AddBackupFiles(listBoxSourceFiles.Items);
			cb.TempPath = tempFileComboBox.Text;            
			// Logs are replayed only up to the backup when playLogs is set. Otherwise no logs are
			// played.
			cb.LogPlayMode = playLogs ? SqlLibLogPlayMode.UntilEndOfFileSet : SqlLibLogPlayMode.None;

			cb.DatabaseGuid = this.databaseGuid.ToString();
			cb.PrimaryFile = this.primaryFile;
			// The key is passed on only when both the path and the password are non-empty.
			if(!string.IsNullOrEmpty(keyFilePath) && !string.IsNullOrEmpty(keyPassword))
			{
				cb.KeyFilePath = this.keyFilePath;
				cb.KeyPassword = this.keyPassword;
			}
			
			Logger.MethodEnd(METHOD_NAME);
		}

		/// <summary>
		/// Returns the full path to the default temporary location.
		/// If the temp dir does not exist, it creates all the subfolders.
		/// </summary>
		public string DefaultTempPath
		{
			get 
			{
				const string METHOD_NAME = "OpenSourcePage::DefaultTempPath.get;";
				Logger.MethodStart(METHOD_NAME);

				string path = appTempPathProvider.GetDefaultPcTempPath();

				try
				{
					// A failure to create the folder is only logged. The path is still returned,
					// so callers may receive a folder that does not exist.
					Directory.CreateDirectory(path);
				}
				catch (Exception e)
				{
					Logger.Write(METHOD_NAME + " : Error creating default temporary path '" + path + "' " + e.Message);
				}

				Logger.MethodEnd(METHOD_NAME);
				return path;
			}
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Event handler for source browse button
		/// Lets the user select the backup files to load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void buttonAdd_Click(object sender, System.EventArgs e)
		{
			SelectSourceFiles();
		}


		protected void ofd_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ProcessSelectedFiles(e);
		}

		protected void listBoxSourceFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetControlStates();
		}

		protected void buttonRemove_Click(object sender, System.EventArgs e)
		{
			RemoveSelectedFiles();
		}

		protected void listBoxSourceFiles_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				RemoveSelectedFiles();
			} // end if
		}

		protected void tempFileBrowse_Click(object sender, System.EventArgs e)
		{
			BrowseForTempPath();
		}

		protected void tempFileComboBox_TextChanged(object sender, System.EventArgs e)
		{
			SetControlStates();
		}

		protected void tempFileComboBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// restrict path to valid path characters
			e.Handled = !DirectoryUtilities.IsValidPathFileChar(e.KeyChar);
		}

		protected void listBoxSourceFiles_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int index = listBoxSourceFiles.IndexFromPoint(e.Location);
			if (index >= 0 && index < this.listBoxSourceFiles.Items.Count)
			{
				string filename = this.listBoxSourceFiles.Items[index].ToString();
				if (toolTip.GetToolTip(listBoxSourceFiles) != filename)
				{
					// Switching the tooltip off and on again makes the new file name appear as the
					// pointer moves between items, rather than keeping the old text.
					toolTip.Active = false;
					toolTip.Active = true;
					toolTip.SetToolTip(this.listBoxSourceFiles, filename);
				} // end if
			}
            else
            {
				// Off the items, the tooltip is hidden and cleared, so no stale file name appears
				// over empty space.
				toolTip.Active = false;
				toolTip.RemoveAll();
            } // end if
		}

		protected void listBoxSourceFiles_MouseLeave(object sender, System.EventArgs e)
		{
			toolTip.Active = false;
			toolTip.RemoveAll();
		}

		/// <summary>
		/// Allows the listbox to accept a drop event
		/// </summary>
		protected void listBoxSourceFiles_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
			{
				string[] items = (string[])e.Data.GetData(DataFormats.FileDrop);
				foreach (string item in items)
				{
					// Only existing files are added, and duplicates are skipped, just as in the
					// file dialog.
					if (File.Exists(item) && !listBoxSourceFiles.Items.Contains(item))
					{
						listBoxSourceFiles.Items.Add(item);
					} // end if
				} // end foreach
				
				SetControlStates();
			} // end if
		}

		/// <summary>
		/// Part of the drag drop workflow.  Determines if the draggee has a target drop position.
		/// </summary>
		protected void listBoxSourceFiles_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			bool validSelection = false;
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
			{
				string[] items = (string[])e.Data.GetData(DataFormats.FileDrop);
				foreach (string item in items)
				{
					// The drop is allowed if at least one dragged item is an existing file.
					// Folders and missing paths are ignored at drop time.
					if (File.Exists(item))
					{
						validSelection = true;
						break;
					} // end if
				} // end for
			} // end if

			// only enable the drop if a valid filename was passed
			if (validSelection)
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			} // end if
		}

		protected void tempFileComboBox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{    
			// only enable the drop if a valid directory is passed
			if(GetFolderFromDrag(e.Data) != null)
			{
				e.Effect = DragDropEffects.Copy;                
			}
			else
			{
				e.Effect = DragDropEffects.None;
			} // end if
		}

		protected void tempFileComboBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string dir = GetFolderFromDrag(e.Data);
			if(dir != null)
			{
				tempFileComboBox.Text = dir;
			}		 
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenSourcePage));
			this.ofd = new System.Windows.Forms.OpenFileDialog();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.headerLabel = new System.Windows.Forms.Label();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.sourceFilesGroupBox = new System.Windows.Forms.GroupBox();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listBoxSourceFiles = new System.Windows.Forms.ListBox();
			this.tempFilePathGroupBox = new System.Windows.Forms.GroupBox();
			this.tempFileComboBox = new Valnenix.Controls.HistoryComboBox();
			this.tempFileBrowse = new System.Windows.Forms.Button();
			this.sourceFilesGroupBox.SuspendLayout();
			this.tempFilePathGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolTip
			// 
			this.toolTip.Active = false;
			// 
			// headerLabel
			// 
			resources.ApplyResources(this.headerLabel, "headerLabel");
			this.headerLabel.Name = "headerLabel";
			// 
			// descriptionLabel
			// 
			resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
			this.descriptionLabel.Name = "descriptionLabel";
			// 
			// sourceFilesGroupBox
			// 
			resources.ApplyResources(this.sourceFilesGroupBox, "sourceFilesGroupBox");
			this.sourceFilesGroupBox.Controls.Add(this.buttonRemove);
			this.sourceFilesGroupBox.Controls.Add(this.buttonAdd);
			this.sourceFilesGroupBox.Controls.Add(this.listBoxSourceFiles);
			this.sourceFilesGroupBox.Name = "sourceFilesGroupBox";
			this.sourceFilesGroupBox.TabStop = false;
			// 
			// buttonRemove
			// 
			resources.ApplyResources(this.buttonRemove, "buttonRemove");
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.UseVisualStyleBackColor = true;
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// listBoxSourceFiles
			// 
			this.listBoxSourceFiles.AllowDrop = true;
			resources.ApplyResources(this.listBoxSourceFiles, "listBoxSourceFiles");
			this.listBoxSourceFiles.FormattingEnabled = true;
			this.listBoxSourceFiles.Name = "listBoxSourceFiles";
			this.listBoxSourceFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxSourceFiles.SelectedIndexChanged += new System.EventHandler(this.listBoxSourceFiles_SelectedIndexChanged);
			this.listBoxSourceFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.listBoxSourceFiles_DragDrop);
			this.listBoxSourceFiles.DragOver += new System.Windows.Forms.DragEventHandler(this.listBoxSourceFiles_DragOver);
			this.listBoxSourceFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxSourceFiles_KeyDown);
			this.listBoxSourceFiles.MouseLeave += new System.EventHandler(this.listBoxSourceFiles_MouseLeave);
			this.listBoxSourceFiles.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxSourceFiles_MouseMove);
			// 
			// tempFilePathGroupBox
			// 
			resources.ApplyResources(this.tempFilePathGroupBox, "tempFilePathGroupBox");
			this.tempFilePathGroupBox.Controls.Add(this.tempFileComboBox);
			this.tempFilePathGroupBox.Controls.Add(this.tempFileBrowse);
			this.tempFilePathGroupBox.Name = "tempFilePathGroupBox";
			this.tempFilePathGroupBox.TabStop = false;
			// 
			// tempFileComboBox
			// 
			this.tempFileComboBox.AllowDrop = true;
			resources.ApplyResources(this.tempFileComboBox, "tempFileComboBox");
			this.tempFileComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.tempFileComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
			this.tempFileComboBox.FormattingEnabled = true;
			this.tempFileComboBox.HistoryProvider = null;
			this.tempFileComboBox.IgnoreCase = true;
			this.tempFileComboBox.MaxHistoryCount = 5;
			this.tempFileComboBox.Name = "tempFileComboBox";
			this.tempFileComboBox.TextChanged += new System.EventHandler(this.tempFileComboBox_TextChanged);
			this.tempFileComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tempFileComboBox_KeyPress);
			this.tempFileComboBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.tempFileComboBox_DragDrop);
			this.tempFileComboBox.DragOver += new System.Windows.Forms.DragEventHandler(this.tempFileComboBox_DragOver);
			// 
			// tempFileBrowse
			// 
			resources.ApplyResources(this.tempFileBrowse, "tempFileBrowse");
			this.tempFileBrowse.Name = "tempFileBrowse";
			this.tempFileBrowse.UseVisualStyleBackColor = true;
			this.tempFileBrowse.Click += new System.EventHandler(this.tempFileBrowse_Click);
			// 
			// OpenSourcePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.headerLabel);
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.sourceFilesGroupBox);
			this.Controls.Add(this.tempFilePathGroupBox);
			this.Name = "OpenSourcePage";
			this.sourceFilesGroupBox.ResumeLayout(false);
			this.sourceFilesGroupBox.PerformLayout();
			this.tempFilePathGroupBox.ResumeLayout(false);
			this.tempFilePathGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
