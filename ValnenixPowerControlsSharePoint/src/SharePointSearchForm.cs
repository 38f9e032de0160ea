/*
 * Runs one reusable, non-modal search window: the static DoSearching creates it on the first call
 * and brings the same window back on later calls, and a Disposed handler clears the static
 * reference. The user picks scope items through a selection dialog and fills in criteria fields.
 * Find Now checks licensing, builds a SharePointSearchCriteria and passes the scopes and criteria
 * to the process manager's asynchronous search, and the completion handler loads the results into
 * the virtual grid. Each new search pushes the criteria and results on screen onto a stack, which
 * Previous pops to restore both. SetControlStates and SetSizeLimits rebuild enablement and window
 * limits from three shared fields: mySearchInProgress, myResultsShouldBeVisible and
 * myCurrentSearchResults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.ContentExtraction.FileContentExtractor;
using Valnenix.Controls;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.General;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;
using Valnenix.Config.ConfigLoader.Types;

namespace Valnenix.PowerControls.SharePoint
{
	#region SharePointSearchForm

    /// <summary>
    /// Summary description for SharePointSearchForm.
    /// </summary>
    public partial class SharePointSearchForm : Form
    {
		#region Delegate declarations

		/// <summary>
		/// Supplied by the caller of DoSearching and stored by PrepareSharePointSearchForm. It is
		/// called with the selected item, that item's source number from the current results, null
		/// columns and this form's grid image list.
		/// </summary>
		internal delegate void ShowPreviousVersionsFormDelegate(SharePointItem item, int storeIndex, ListProviderColumns columns, ImageList dataGridViewImageList);
		/// <summary>
		/// Supplied by the caller and stored by PrepareSharePointSearchForm.
		/// dgResults_OpenSelectedItems calls it with this form, the results grid, the item's source
		/// number and false.
		/// </summary>
		internal delegate void ShowOpenItemFormDelegate(IWin32Window owner, ValnenixDataGridView dataGridView, int storeIndex, bool isTarget);

		#endregion

		#region Member variables

		/// <summary>
		/// Tree image list from the caller, passed on to the scope selection dialog and to
		/// ExportObject.
		/// </summary>
		private ImageList					_treeviewImageList;
		/// <summary>
		/// Search scopes, each pairing a search provider with a path. The items selected for a
		/// provider live in that provider's Scope list, not here. SetNode and PopulateCriteria
		/// replace the whole list, and AddToScopes appends to it.
		/// </summary>
		private List<ScopeInformation>		myScopeProviders = new List<ScopeInformation>();
		/// <summary>
		/// Progress display for the search that is running. FormClosing and btnStop_Click cancel
		/// the search by setting its Cancel flag.
		/// </summary>
		private SharePointSearchProgressDisplay			myProgressDisplay;
		/// <summary>
		/// Root node handed to the scope selection dialog, set by SetNode.
		/// </summary>
		private ValnenixTreeNode			mySearchRootNode;
		/// <summary>
		/// Starts true and is updated only when the scope dialog returns OK. GetSearchCriteria
		/// copies it into every criteria it builds.
		/// </summary>
		private bool						myIncludeSubFolders = true;
		/// <summary>
		/// Collapsed height: the designer height minus the results panel, captured in the
		/// constructor. For example, a 600 pixel form with a 250 pixel panel gives 350 here and 600
		/// in heightWithResultsVisible.
		/// </summary>
		private int							heightWithoutResultsVisible;
		private int							heightWithResultsVisible;
		/// <summary>
		/// Whether the results panel should be shown. SetSizeLimits reads it for visibility and
		/// size limits, and SetControlStates reads it to decide whether the result menu items can
		/// be enabled.
		/// </summary>
		private bool						myResultsShouldBeVisible;
		/// <summary>
		/// True from SetFormStatusForSearchStart until SetFormStatusForSearchEnd. FormClosing and
		/// tmrCloser_Tick read it to delay closing.
		/// </summary>
		private bool						mySearchInProgress;

		/// <summary>
		/// Set only when a content type request succeeds. AddToScopes resets it, because a new
		/// scope makes the loaded list incomplete again.
		/// </summary>
		private bool						allSourceContentTypesLoaded = false;

		/// <summary>
		/// Handed to every SharePointSearchCriteria built in GetSearchCriteria.
		/// </summary>
		private readonly ISearchTempPathProvider searchTempPathProvider;
		/// <summary>
		/// Checked at the start of every Find Now; the search is refused if the library is absent.
		/// </summary>
		private readonly ISearchLibraryValidator searchLibraryValidator;

		/// <summary>
		/// Stack of earlier searches. btnFindNow_Click pushes the displayed search, and
		/// btnPrevious_Click pops from the end.
		/// </summary>
		private List<SharePointSearchCriteriaAndResults> myPreviousResults;

		/// <summary>
		/// Criteria and results on screen, or null when there are none. While a search runs it
		/// holds the new criteria with a fresh results object, until manager_RunSearchCompleted
		/// replaces it.
		/// </summary>
		private SharePointSearchCriteriaAndResults myCurrentSearchResults;
		/// <summary>
		/// List provider behind the grid. It is kept so that the next provider can take over its
		/// column layout.
		/// </summary>
		private SharePointSearchIListProvider	myCurrentIListProvider;
		private ICellFormatProvider				listFormatProvider;

		/// <summary>
		/// The single open instance. It is set in DoSearching and cleared only by
		/// ourExistingSearchForm_Disposed.
		/// </summary>
		private static SharePointSearchForm ourExistingSearchForm;

		/// <summary>
		/// Both delegates are stored by PrepareSharePointSearchForm, which rejects null. Their
		/// handlers still test for null before calling them.
		/// </summary>
		private ShowPreviousVersionsFormDelegate	myShowPreviousVersionFormDelegate;
		private ShowOpenItemFormDelegate			myShowOpenItemFormDelegate;

		private IHelpProvider  helpProvider;

        #endregion

		#region Windows Form Designer Internal variables

		/// <summary>
		/// Owns the image list, context menu, timer and tooltip created with it in
		/// InitializeComponent, and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuFileSaveAttachments;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem menuFileExit;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuEditCopy;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuToolsExport;
		private System.Windows.Forms.ToolStripMenuItem menuToolsPreviousVersions;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel lblSearchProgress;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
		private Valnenix.Controls.ValnenixDataGridView dgResults;
		private System.Windows.Forms.ImageList dataGridViewImageList;
		private System.Windows.Forms.ContextMenuStrip mySourceDataGridContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem sourceDataGridOpenMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sourceDataGridCopyMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sourceDataGridSelectAllMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sourceDataGridExportMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem sourceDataGridSaveAttachmentsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sourceDataGridPreviousVersionsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuEditSelectAll;
		private System.Windows.Forms.ToolStripMenuItem menuFileOpenItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
		/// <summary>
		/// Enabled only by FormClosing while a search runs. Each tick retries the close until
		/// mySearchInProgress is false.
		/// </summary>
		private System.Windows.Forms.Timer tmrCloser;
		/// <summary>
		/// Shows the full scope text over tbScope, which may be too narrow to display it.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.Button btnFindNow;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnClearFields;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnPrevious;
		private System.Windows.Forms.Button btnClearResults;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label lblVertButSep;
		private System.Windows.Forms.Button populateContentTypesButton;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label lblHorizSearchInSep;
		private DateTimePicker dtpModifiedBefore;
		private CheckBox cbModifiedBefore;
		private DateTimePicker dtpModifiedAfter;
		private CheckBox cbModifiedAfter;
		private DateTimePicker dtpCreatedBefore;
		private CheckBox cbCreatedBefore;
		private Valnenix.Controls.HistoryComboBox hddModifiedBy;
		private Label lblModifiedBy;
		private Valnenix.Controls.HistoryComboBox hddCreatedBy;
		private Label lblCreatedBy;
		private ComboBox ddSearchIn;
		private Label lblSearchIn;
		private Valnenix.Controls.HistoryComboBox hddExcludeWords;
		private Label lblExcludeWords;
		private Valnenix.Controls.HistoryComboBox hddSearchForWords;
		private Label lblSearchForWords;
		private Label lblCustomItemTypes;
		private Valnenix.Controls.HistoryComboBox hddCustomItemTypes;
		private DateTimePicker dtpCreatedAfter;
		private CheckBox cbCreatedAfter;
		private Label lblSearchForItemType;
		private ComboBox ddSearchForItemType;
		/// <summary>
		/// Read-only; only SetScopeTextBox writes it. SetControlStates disables Find Now while its
		/// text is empty.
		/// </summary>
		private TextBox tbScope;
		private RadioButton rbSearchInResults;
		private Button btnBrowse;
		private RadioButton rbSearchIn;
		private ToolStripMenuItem menuFileOpenFileStream;
		private ToolStripMenuItem sourceDataGridOpenFileStreamMenuItem;
		private Label label1;
		private Label lblGeolocation;
		private HistoryComboBox hcbGeolocation;
		private Panel controlsPanel;
		private Panel dgResultsPanel;

		#endregion

		#region Constructor and destructor

        /// <summary>
        /// Builds the form for one tree node. InitializeComponent must run before anything touches
        /// a control, and the two heights must be read before the results panel is hidden. SetNode
        /// then collects the node's scope providers, and the item type list is rebuilt with just
        /// the two default entries.
        /// </summary>
        internal SharePointSearchForm(ValnenixTreeNode node, ImageList treeviewImageList, ICellFormatProvider listFormatProvider, IHelpProvider helpProvider)
        {
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::SharePointSearchForm";
			Logger.MethodStart(METHOD_NAME, node.FullPath);

			#endregion

			// Writes a static field on SharePointDataStore, so every construction overwrites the
			// shared column title with the expanded resource text.
			SharePointDataStore.ourSTR_SHAREPOINT_COLUMN_TITLE = StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE);

			this.listFormatProvider = listFormatProvider;
			this.helpProvider = helpProvider;

			InitializeComponent();

			_treeviewImageList = treeviewImageList;

			// Measured while the panel is still visible, so the difference is the panel's designer
			// height.
			heightWithoutResultsVisible = this.Height - dgResultsPanel.Height;
			heightWithResultsVisible = this.Height;

			dgResultsPanel.Visible = false;

			// A new temp path provider and library validator are created per form, not shared
			// across instances.
			searchTempPathProvider = new SearchTempPathProvider(new AppTempPathProvider());
			searchLibraryValidator = new SearchLibraryValidator();

			// SetFormStatusForSearchStart and SetFormStatusForSearchEnd later swap CancelButton
			// between btnStop and btnClose.
			ValnenixDefaultDlg.Setup(this, this.btnFindNow, this.btnClose, true, true, FormStartPosition.CenterParent);

			// One organiser instance handles every label, checkbox and button text below, so all
			// their accelerator keys are assigned together.
			AcceleratorOrganiser acceleratorOrganiser = new AcceleratorOrganiser();
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblCreatedBy, this.lblCreatedBy.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblCustomItemTypes, this.lblCustomItemTypes.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblExcludeWords, this.lblExcludeWords.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblModifiedBy, this.lblModifiedBy.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblSearchForItemType, this.lblSearchForItemType.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblSearchForWords, this.lblSearchForWords.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblSearchIn, this.lblSearchIn.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.cbCreatedAfter, this.cbCreatedAfter.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.cbCreatedBefore, this.cbCreatedBefore.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.cbModifiedAfter, this.cbModifiedAfter.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.cbModifiedBefore, this.cbModifiedBefore.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.btnClearFields, this.btnClearFields.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.btnClearResults, this.btnClearResults.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.btnClose, this.btnClose.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.btnFindNow, this.btnFindNow.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.btnPrevious, this.btnPrevious.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.btnStop, this.btnStop.Text);
			acceleratorOrganiser.SetAcceleratedStringForControlText(this.lblGeolocation, this.lblGeolocation.Text);

			// The geolocation row is hidden, yet GetSearchCriteria still validates
			// hcbGeolocation.Text and copies it into the criteria.
			this.lblGeolocation.Visible = false;
			this.hcbGeolocation.Visible = false;

			SetNode(node);
			// Drops the five designer items. Afterwards index 0 is the All items entry and index 1
			// the Custom entry, which SetDefaultSearchFields and SearchForItemType depend on.
			ddSearchForItemType.Items.Clear();
			AddDefaultItemTypesToDropDown();

			// Stays disabled until PopulateSearchResults receives real results.
			dgResults.Enabled = false;

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not during
            // finalisation.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#endregion

		#region Non-public method : AddToSearchScopes

		/// <summary>
		/// Lets other code add a scope to the open window; when no window exists the call does
		/// nothing.
		/// </summary>
		internal static void AddToSearchScopes(ISearchProvider provider, string fullPath)
		{
			if (ourExistingSearchForm != null)
			{
				ourExistingSearchForm.AddToScopes(provider, fullPath);
			}
		}

		#endregion

		#region Non-public method : DoSearching

		/// <summary>
		/// Creates, wires and shows the single window on the first call. Otherwise it re-shows the
		/// existing window and moves focus to the search words box. On that path the node,
		/// delegates and handlers passed in are not applied.
		/// </summary>
		internal static void DoSearching(IWin32Window owner, ValnenixTreeNode node, ShowPreviousVersionsFormDelegate showPreviousVersionFormDelegate, ShowOpenItemFormDelegate showOpenItemFormDelegate, EventHandler disposedEventHandler, ImageList treeviewImageList, IHelpProvider helpProvider)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::DoSearching";
			Logger.MethodStart(METHOD_NAME, node.FullPath);

			#endregion

			if (ourExistingSearchForm == null)
			{
				ICellFormatProvider listFormatProvider = new SharePointListFormatProvider();

				// Just in case user decides to close form on first visit, (we cannot prevent this)
				ourExistingSearchForm = new SharePointSearchForm(node, treeviewImageList, listFormatProvider, helpProvider);
				// Subscribed first, so the static reference is cleared on disposal and the next
				// DoSearching builds a new window.
				ourExistingSearchForm.Disposed += ourExistingSearchForm_Disposed;
				if (disposedEventHandler != null)
				{
					ourExistingSearchForm.Disposed += disposedEventHandler;
				}
				// Runs before Show, so the Load event sees the history lists, default fields and
				// size limits already in place.
				ourExistingSearchForm.PrepareSharePointSearchForm(showPreviousVersionFormDelegate, showOpenItemFormDelegate);
				ourExistingSearchForm.Show(owner);
			}
			else
			{
				// The existing window keeps its scopes, fields and results; only visibility, focus
				// and activation change.
				ourExistingSearchForm.Visible = true;
				ourExistingSearchForm.hddSearchForWords.Focus();
			}
			ourExistingSearchForm.Activate();

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		/// <summary>
		/// Returns true when a window existed and Close was requested. FormClosing may still veto
		/// the close while a search runs, so true does not mean the window is gone.
		/// </summary>
		internal static bool CloseSearchForm()
		{
			if (ourExistingSearchForm != null)
			{
				ourExistingSearchForm.ProperClose();
				return true;
			}
			return false;
		}

		internal static bool IsSearchFormOpen()
		{
			return ourExistingSearchForm != null;
		}

		#endregion

		#region Internal method : SetNode

		/// <summary>
		/// Replaces the root node and rebuilds myScopeProviders for it, discarding any scopes added
		/// through AddToScopes. The null check comes before logging because logging reads
		/// node.FullPath.
		/// </summary>
		internal void SetNode(ValnenixTreeNode node)
		{
            if (node == null)
            {
                throw new ArgumentNullException("Argument 'node' cannot be null.");
            }

			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::SetNode";
			Logger.MethodStart(METHOD_NAME, node.FullPath);

			#endregion

			mySearchRootNode = node;

			myScopeProviders = FindProviders(mySearchRootNode);

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		#endregion

	    /// <summary>
	    /// Shared by the Help menu item, the F1 key and the caption help button.
	    /// </summary>
	    protected void ShowHelp()
	    {
            helpProvider.ShowHelpTopic(HelpTopic.AdvancedSearch);
        }
		#region Non-public method : AddToScopes

		/// <summary>
		/// The new provider's Scope starts as an empty list, so it adds no items until the user
		/// selects some in the scope dialog. tbScope is not refreshed here.
		/// </summary>
		private void AddToScopes(ISearchProvider provider, string fullPath)
		{
			myScopeProviders.Add(new ScopeInformation( provider, fullPath ));
			provider.Scope = new List<SearchItemInfo>();

			allSourceContentTypesLoaded = false;
			// Lets the user fetch content types again so that the new source's types are included.
			populateContentTypesButton.Enabled = true;
		}

		#endregion

		#region Non-public method : ProperClose

		private void ProperClose()
		{
			this.Close();
		}

		#endregion

		#region Non-public method : ourExistingSearchForm_Disposed

		/// <summary>
		/// Clears the static reference so IsSearchFormOpen and later DoSearching calls see no
		/// window.
		/// </summary>
		private static void ourExistingSearchForm_Disposed(object sender, EventArgs e)
		{
			ourExistingSearchForm = null;
		}

		#endregion

		#region Non-public method : AddDefaultItemTypesToDropDown

		/// <summary>
		/// Order matters: index 0 is All items and index 1 is Custom. SetDefaultSearchFields
		/// selects index 0, and the custom-text check in SetControlStates compares against the
		/// second entry's text.
		/// </summary>
		private void AddDefaultItemTypesToDropDown()
		{
			ddSearchForItemType.Items.Add(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_ALL_ITEMS));
			ddSearchForItemType.Items.Add(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CUSTOM_ITEMS));
		}

		#endregion

		#region Non-public method : SetDefaultSearchFields

		/// <summary>
		/// Resets every criteria field to its default but keeps the scope selection, which
		/// SetScopeTextBox redraws from the providers. Results and the previous-search stack are
		/// untouched.
		/// </summary>
		private void SetDefaultSearchFields()
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::SetDefaultSearchFields";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			// The radio is set before SetScopeTextBox because the scope text describes the chosen
			// scopes, not the results.
			rbSearchIn.Checked = true;
			SetScopeTextBox();
			ddSearchForItemType.SelectedIndex = 0;
			hddCreatedBy.Text = "";
			hddModifiedBy.Text = "";
			hddSearchForWords.Text = "";
			hddExcludeWords.Text = "";
			hddCustomItemTypes.Text = "";
			hcbGeolocation.Text = "";
			// Pickers return to today and their checkboxes are cleared. The CheckedChanged
			// handlers then disable the pickers, so no date bound is sent.
			dtpModifiedAfter.Value = dtpModifiedBefore.Value = dtpCreatedBefore.Value = dtpCreatedAfter.Value = DateTime.Today;
			cbCreatedAfter.Checked = cbCreatedBefore.Checked = cbModifiedAfter.Checked = cbModifiedBefore.Checked = false;

			// Index 0 means properties only. ddSearchIn_SelectedIndexChanged checks licensing only
			// for indexes above 0, so a reset never prompts.
			ddSearchIn.SelectedIndex = 0;

			hddSearchForWords.Focus();

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		#endregion

		#region Non-public method : SetScopeTextBox

		/// <summary>
		/// The algorithm used in this method is :
		/// 
		///    # of Selections   | Text to be placed in box
		///         0           |   ""
		///         1           |   full path
		///         >1          |   "Multiple items"
		/// 
		/// </summary>
		private void SetScopeTextBox()
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::SetScopeTextBox";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			string textBoxText = "";
			// Counts selected items across all providers, not the number of providers.
			short numberOfSelections = 0;

			foreach (ScopeInformation info in myScopeProviders)
			{
				foreach (SearchItemInfo itemInfo in info.SearchProvider.Scope)
				{
					IPowerControlsObject obj = itemInfo.PowerControlsObject;
					numberOfSelections++;
					// A second item clears the text and leaves only the inner loop. In the outer
					// loop, the next provider's first item pushes the count above 1 and breaks
					// again, so the text stays empty. Example: provider A with one item sets the
					// text and count 1; provider B's first item makes count 2 and clears it,
					// giving the multiple-items text.
					if (numberOfSelections > 1)
					{
						textBoxText = "";
						break;
					}
					// There will only be one item that sets the 'textBoxText' once : When
					// there is only 1 item in all the Scopes.
                    string folderLocation = PowerControlsStaticFunctions.CombineSharePointPath(obj.DisplayPath, obj.DisplayName);
                    // Built as the expanded source label with the item's source number, then " -
                    // ", then the combined display path and name.
                    textBoxText = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_SOURCE), itemInfo.SourceNumber) + " - " + folderLocation;
				}
			}

			if (numberOfSelections != 0)
			{
				// A non-zero count with empty text can only come from the multiple-selection case
				// above.
				if (string.IsNullOrEmpty(textBoxText))
				{
					tbScope.Text = StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_MULTIPLE_ITEMS);
					toolTip1.SetToolTip(tbScope, tbScope.Text);
				}
				else
				{
					tbScope.Text = textBoxText;
					toolTip1.SetToolTip(tbScope, tbScope.Text);
				}
				Logger.Write("Scope path is '" + tbScope.Text + "'.");
			}
			else
			{
				Logger.Write("There is no scope defined at the moment.");
				// With no selections the box becomes empty, and SetControlStates then disables
				// Find Now.
				tbScope.Text = textBoxText;
				toolTip1.SetToolTip(tbScope, tbScope.Text);
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		#endregion

		#region Non-public method : GetSearchCriteria

		/// <summary>
		/// Validates the fields in a fixed order: item type, created range, modified range, then
		/// geolocation. The first failure returns false with criteria null; each check shows its
		/// own message where it has one. scopeInformation is the snapshot from
		/// CopyScopeInformation, stored in the criteria so that Previous can restore the scopes
		/// later.
		/// </summary>
		private bool GetSearchCriteria(object scopeInformation, bool searchInResults, out SharePointSearchCriteria criteria)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::GetSearchCriteria";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			criteria = null;

			string searchForItemTypes;
			// For All items this yields an empty string; for a named type it yields the name,
			// quoted when it contains a space.
			if (!SearchForItemType(out searchForItemTypes))
			{
				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, " : SearchForItemType() failed.");

				#endregion

				return false;
			}

			if (!ValidateDateRange(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_DATERANGE_CREATED), cbCreatedAfter, dtpCreatedAfter, cbCreatedBefore, dtpCreatedBefore))
			{
				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, " : ValidateDateRange('" + StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_DATERANGE_CREATED) + "') failed.");

				#endregion
				return false;
			}

			if (!ValidateDateRange(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_DATERANGE_MODIFIED), cbModifiedAfter, dtpModifiedAfter, cbModifiedBefore, dtpModifiedBefore))
			{
				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, " : ValidateDateRange('" + StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_DATERANGE_MODIFIED) + "') failed.");

				#endregion

				return false;
			}

			// Runs even though the geolocation row is hidden, so the hidden box's text must pass
			// Geolocation.Validate for any search to start.
			if (!Geolocation.Validate(hcbGeolocation.Text))
			{
				MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CRIT_ERR_LOCATION), StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CRIT_ERR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				hcbGeolocation.Focus();

				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, " : failed.");
				Logger.MethodEnd(METHOD_NAME, $" : Invalid geolocation field '{hcbGeolocation.Text}'");

				#endregion

				return false;
			}

			// Word and user fields are passed as typed. Each date becomes null unless its checkbox
			// is ticked, so unticked dates set no bound.
			criteria = new SharePointSearchCriteria(
				hddSearchForWords.Text,
				hddExcludeWords.Text,
				myIncludeSubFolders,
				hddCreatedBy.Text,
				hddModifiedBy.Text,
				searchForItemTypes,
				GetFieldsToSearch(),
				OptionalDateTime(cbCreatedAfter, dtpCreatedAfter),
				OptionalDateTime(cbCreatedBefore, dtpCreatedBefore),
				OptionalDateTime(cbModifiedAfter, dtpModifiedAfter),
				OptionalDateTime(cbModifiedBefore, dtpModifiedBefore),
				hcbGeolocation.Text,
				scopeInformation,
				searchInResults,
				searchTempPathProvider);

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion

			return true;
		}

		#endregion

		#region Non-public method : GetFieldsToSearch

		/// <summary>
		/// Maps the drop-down index to the fields enum: 0 properties only, 1 properties and single
		/// content, 2 properties and multiple content. PopulateCriteria does the reverse mapping,
		/// so both must change together. An index of -1, or any item added beyond index 2, throws.
		/// </summary>
		private FieldsToSearch GetFieldsToSearch()
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::GetFieldsToSearch";
			Logger.MethodStart(METHOD_NAME);

			#endregion
			FieldsToSearch returnValue;
			switch (ddSearchIn.SelectedIndex)
			{
				case 0:
					returnValue = FieldsToSearch.PropertiesOnly;
					break;
				case 1:
					returnValue = FieldsToSearch.PropertiesAndContentSingle;
					break;
				case 2:
					returnValue = FieldsToSearch.PropertiesAndContentMultiple;
					break;
				default:
					throw new InvalidOperationException("'ddSearchIn' index is out of range.");

			}
			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME, returnValue);

			#endregion
			return returnValue;
		}

		#endregion

		#region Non-public method : ValidateDateRange

		/// <summary>
		/// Fails only when both ends are ticked and the before value is earlier than the after
		/// value. Equal values pass. For example, after set to today and before set to yesterday
		/// shows the range message with dateRangeName and moves focus to the after picker. The
		/// compared values include any time of day the pickers hold.
		/// </summary>
		private bool ValidateDateRange(string dateRangeName, CheckBox cbAfter, DateTimePicker dtpAfter, CheckBox cbBefore, DateTimePicker dtpBefore)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::ValidateDateRange";
			Logger.MethodStart(METHOD_NAME, dateRangeName, cbAfter.Checked, dtpAfter.Value.ToFileTimeUtc(), cbBefore.Checked, dtpBefore.Value.ToFileTimeUtc());

			#endregion

			if (cbAfter.Checked && cbBefore.Checked)
			{
				Logger.Write("Date range is specified and needs to be tested.");
				if (dtpBefore.Value < dtpAfter.Value)
				{
					MessageBox.Show(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CRIT_ERR_DATERANGE), dateRangeName), StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CRIT_ERR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					dtpAfter.Focus();

					#region Post-execution logging

					Logger.MethodEnd(METHOD_NAME, " : failed.");

					#endregion

					return false;
				}
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME, " : good.");

			#endregion

			return true;
		}

		#endregion

		#region Non-public method : OptionalDateTime

		/// <summary>
		/// Returns null when the checkbox is clear, whatever date the picker shows.
		/// </summary>
		private DateTime? OptionalDateTime(CheckBox checkBox, DateTimePicker dateTimePicker)
		{
			if (checkBox.Checked)
			{
				return dateTimePicker.Value;
			}
			return null;
		}

		#endregion

		#region Non-public method : PrepareSharePointSearchForm

		/// <summary>
		/// Completes setup between construction and Show. It rejects null delegates, starts an
		/// empty previous-search stack with no current results, then runs the fill and layout steps
		/// in the order their own comments require.
		/// </summary>
		private void PrepareSharePointSearchForm(ShowPreviousVersionsFormDelegate showPreviousVersionFormDelegate, ShowOpenItemFormDelegate showOpenItemFormDelegate)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::PrepareSharePointSearchForm";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			if (showPreviousVersionFormDelegate == null)
			{
                throw new ArgumentNullException("'showPreviousVersionFormDelegate' cannot be null.");
			}

			if (showOpenItemFormDelegate == null)
			{
				throw new ArgumentNullException("showOpenItemFormDelegate");
			}

			myShowPreviousVersionFormDelegate = showPreviousVersionFormDelegate;
			myShowOpenItemFormDelegate = showOpenItemFormDelegate;

			myPreviousResults = new List<SharePointSearchCriteriaAndResults>();
			myCurrentSearchResults = null;

			// With no current results, PopulateSearchResults clears and disables the grid, and
			// SetSizeLimits then applies the collapsed limits.
			myResultsShouldBeVisible = false;
			
			PopulateSearchResults();			// Needs to be before GetHistoryLists();
			GetHistoryLists();					// Needs to be before SetDefaultSearchFields();
			SetDefaultSearchFields();			// Needs to be before SetControlStates();
			SetControlStates();
			SetSizeLimits();

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		#endregion

		#region Non-public method : GetHistoryLists

		/// <summary>
		/// Each combo gets a history provider keyed by a fixed name, so the same history is
		/// reloaded every time a search window is created. LoadStrings fills the drop-downs from
		/// that store.
		/// </summary>
		private void GetHistoryLists()
		{
			hddCreatedBy.HistoryProvider = new HistoryComboProvider("SearchCreatedBy");
			hddCreatedBy.LoadStrings();

			hddModifiedBy.HistoryProvider = new HistoryComboProvider("SearchModifiedBy");
			hddModifiedBy.LoadStrings();

			hddSearchForWords.HistoryProvider = new HistoryComboProvider("SearchForWords");
			hddSearchForWords.LoadStrings();

			hddExcludeWords.HistoryProvider = new HistoryComboProvider("SearchExcludeWords");
			hddExcludeWords.LoadStrings();

			hddCustomItemTypes.HistoryProvider = new HistoryComboProvider("SearchCustomTypes");
			hddCustomItemTypes.LoadStrings();

			hcbGeolocation.HistoryProvider = new HistoryComboProvider("SearchGeolocation");
			hcbGeolocation.LoadStrings();
		}

		#endregion

		#region Non-public method : PutHistoryLists

		/// <summary>
		/// Called first in btnFindNow_Click, before any licensing or validation check, so the typed
		/// text reaches the history even when no search starts.
		/// </summary>
		private void PutHistoryLists()
		{
			hddCreatedBy.UpdateHistoryStrings(false);
			hddModifiedBy.UpdateHistoryStrings(false);
			hddSearchForWords.UpdateHistoryStrings(false);
			hddExcludeWords.UpdateHistoryStrings(false);
			hddCustomItemTypes.UpdateHistoryStrings(false);
			hcbGeolocation.UpdateHistoryStrings(false);
		}

		#endregion

		#region Non-public method : SetControlStates

		/// <summary>
		/// Recomputes enablement from the shared state after most changes: search start and end,
		/// selection changes, item type changes, custom text edits and clearing results. It only
		/// refines the broad on or off state that SetControlsEnablement sets, so it must run after
		/// that method.
		/// </summary>
		private void SetControlStates()
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::SetControlStates";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			// Result menu items are worked out only while the results panel is meant to be shown;
			// otherwise they are all disabled below.
			if (myResultsShouldBeVisible)
			{
				int selectedCount = dgResults.SelectedRowCount;

				menuFileSaveAttachments.Enabled = PowerControlsStaticFunctions.AllowSaveAttachments(dgResults, selectedCount);
				menuFileOpenFileStream.Enabled = PowerControlsStaticFunctions.AllowOpenFileStream(dgResults, selectedCount);
				menuToolsExport.Enabled = selectedCount > 0;
				menuFileOpenItem.Enabled = selectedCount == 1;
				menuEditCopy.Enabled = selectedCount > 0;
				// Select All depends on the number of results, not on the selection.
				menuEditSelectAll.Enabled = myCurrentSearchResults != null && myCurrentSearchResults.SearchResults.Count > 0;
				menuToolsPreviousVersions.Enabled = PowerControlsStaticFunctions.AllowPreviousVersions(dgResults, selectedCount);
			}
			else
			{
				menuFileSaveAttachments.Enabled = false;
				menuFileOpenItem.Enabled = false;
				menuFileOpenFileStream.Enabled = false;
				menuToolsExport.Enabled = false;
				menuEditCopy.Enabled = false;
				menuEditSelectAll.Enabled = false;
				menuToolsPreviousVersions.Enabled = false;
			}

			Logger.Write("mySearchInProgress=" + mySearchInProgress);
			// Stop is usable only while searching, and takes focus then so Enter acts on it.
			btnStop.Enabled = mySearchInProgress;
			if (mySearchInProgress)
				btnStop.Focus();
			toolStripProgressBar1.Visible = mySearchInProgress;

			btnFindNow.Enabled = !mySearchInProgress;
			btnBrowse.Enabled = !mySearchInProgress;
			btnClearFields.Enabled = !mySearchInProgress;
			btnClearResults.Enabled = !mySearchInProgress;
			// Previous also needs at least one stacked search.
			btnPrevious.Enabled = !mySearchInProgress && myPreviousResults.Count > 0;
			hcbGeolocation.Enabled = !mySearchInProgress;

			// Without current results, searching within results is impossible, so the radio is
			// forced back to the scope option and locked.
			if (myCurrentSearchResults == null)
			{
				Logger.Write("We have no search contentTypes.");
				lblSearchProgress.Text = StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_PROG_LBL_NO_RESULTS);
				btnClearResults.Enabled = false;
				rbSearchIn.Checked = true;
				rbSearchInResults.Enabled = false;
			}
			else
			{
				Logger.Write("We have search contentTypes available.");
				// During a search the status text belongs to the progress display, so the result
				// count is written only when idle.
				if (!mySearchInProgress)
				{
					lblSearchProgress.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_PROG_LBL_RESULTS), myCurrentSearchResults.SearchResults.Count);
				}
				if (!mySearchInProgress)
				{
					rbSearchInResults.Enabled = true;
				}
			}

			// Handles the states for 'populateContentTypesButton' and 'hddCustomItemTypes'.
			if (!mySearchInProgress)
			{
				// Skipped while a search runs, so these controls keep the disabled state from
				// SetControlsEnablement(false). When idle, the fetch button is enabled only until
				// content types have loaded.
				populateContentTypesButton.Enabled = !allSourceContentTypesLoaded;

				// Custom types are editable only while the Custom entry is selected, matched
				// against the expanded resource text.
				if (ddSearchForItemType.Text == StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CUSTOM_ITEMS))
				{
					hddCustomItemTypes.Enabled = true;
				}
				else
				{
					hddCustomItemTypes.Enabled = false;
				}
			}

			// Handles the btnFindNow's states.
			if (btnFindNow.Enabled)
			{
				// Handles the custom item types
				if (hddCustomItemTypes.Enabled && string.IsNullOrEmpty(hddCustomItemTypes.Text))
				{
					// Example: Custom selected and the custom box empty disables Find Now, even
					// though btnFindNow was just enabled above.
					btnFindNow.Enabled = false;
				}

				// Handles the scope
				if (string.IsNullOrEmpty(tbScope.Text))
				{
					// No scope text means nothing to search, which also covers the zero-selection
					// case of SetScopeTextBox.
					btnFindNow.Enabled = false;
				}
			}
			// This also overrides the AllowPreviousVersions result computed above.
			if (myShowPreviousVersionFormDelegate == null)
			{
				menuToolsPreviousVersions.Enabled = false;
			}
			// A picker is usable only while its checkbox is both enabled and ticked. During a
			// search every picker is therefore off; afterwards only the ticked ones are on.
			dtpCreatedAfter.Enabled = cbCreatedAfter.Enabled && cbCreatedAfter.Checked;
			dtpCreatedBefore.Enabled = cbCreatedBefore.Enabled && cbCreatedBefore.Checked;
			dtpModifiedAfter.Enabled = cbModifiedAfter.Enabled && cbModifiedAfter.Checked;
			dtpModifiedBefore.Enabled = cbModifiedBefore.Enabled && cbModifiedBefore.Checked;

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		#endregion

		#region Non-public method : SearchForItemType

		/// <summary>
		/// Turns the item type selection into the criteria string. All items gives an empty string.
		/// Custom is parsed from the custom box and returns false when that parse yields nothing.
		/// Any other entry is a loaded content type name, quoted when it contains a space; for
		/// example Team Notes becomes "Team Notes" in double quotes.
		/// </summary>
		private bool SearchForItemType(out string searchForItemTypes)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::SearchForItemType";
			Logger.MethodStart(METHOD_NAME);

			#endregion
			
			searchForItemTypes = ddSearchForItemType.Text;

			if (StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_ALL_ITEMS) == searchForItemTypes)
			{
				GetAllItemsString(out searchForItemTypes);

				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, "<All items> : '" + searchForItemTypes + "'.");

				#endregion

				return true;
			}

			if (StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CUSTOM_ITEMS) == searchForItemTypes)
			{
				bool tempReturn = GetCustomItemTypes(out searchForItemTypes);

				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, "<Custom> : '" + searchForItemTypes + "' (" + tempReturn + ").");

				#endregion

				return tempReturn;
			}

			searchForItemTypes = QuoteIfNeeded(searchForItemTypes);   // needed for words in the words list that contain spaces

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME, searchForItemTypes);

			#endregion

			return true;
		}

		/// <summary>
		/// Only a space triggers quoting. Tabs do not, and a value already in quotes that contains
		/// a space is wrapped again.
		/// </summary>
		private string QuoteIfNeeded(string str)
		{
			if (str.IndexOf(' ') != -1)  // spaces
				return "\"" + str + "\"";
			return str;
		}

		#endregion

		#region Non-public method : GetCustomItemTypes

		/// <summary>
		/// Lower-cases the custom text and parses it into word groups. Words in a group are joined
		/// with spaces, each quoted when it contains a space, and groups are joined with commas.
		/// Example: groups [alpha, beta] and [gamma] give alpha beta,gamma. A group with no words
		/// still adds a comma after earlier text. An empty overall result shows a message, focuses
		/// the box and returns false.
		/// </summary>
		private bool GetCustomItemTypes(out string searchInItems)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::GetCustomItemTypes";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			Logger.Write(hddCustomItemTypes.Text);
			searchInItems = "";

			List<SearchWordGroup> groups = SearchWordGroup.GetWordGroupsFromString(hddCustomItemTypes.Text.ToLower(), true);
			Logger.Write("Groups : " + groups.Count);
			// This needs to be cleared as we don't want the default return value to be added to
			// (" and " by default).
			foreach (SearchWordGroup group in groups)
			{
				string groupString = "";
				Logger.Write("Group of : " + group.Words.Count);
				foreach (SearchWordGroupMember word in group.Words)
				{
					if (!string.IsNullOrEmpty(word.TheWord))
					{
						groupString += QuoteIfNeeded(word.TheWord) + " ";	// needed for words in the words list that contain spaces
					}
				}

				if (!string.IsNullOrEmpty(searchInItems))
				{
					searchInItems += ",";
				}
				searchInItems += groupString.Trim();	// removes any leading or trailing space characters
			}

			if (string.IsNullOrEmpty(searchInItems))
			{
				MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CRIT_ERR_CUSTOM_TYPE_MT), StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CRIT_ERR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				hddCustomItemTypes.Focus();

				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, "Failed - empty string.");

				#endregion

				return false;
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME, searchInItems);

			#endregion

			return true;
		}

		/// <summary>
		/// Case-insensitive test of whether a word matches a drop-down entry other than the two
		/// default entries; a match on All items or Custom returns false.
		/// </summary>
		private bool WordIsAValidItemType(SearchWordGroupMember word)
		{
			string wordString = word.TheWord.ToUpper();
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::WordIsAValidItemType";
			Logger.MethodStart(METHOD_NAME, wordString);

			#endregion

			for (int index = 0; index < ddSearchForItemType.Items.Count; index++)
			{
				if (ddSearchForItemType.Items[index].ToString().ToUpper() == wordString)
				{
					if (StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CUSTOM_ITEMS).ToUpper() == wordString ||
						StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_ALL_ITEMS).ToUpper() == wordString)
					{
						#region Post-execution logging

						Logger.MethodEnd(METHOD_NAME, false);

						#endregion

						return false;
					}

					#region Post-execution logging

					Logger.MethodEnd(METHOD_NAME, true);

					#endregion

					return true;
				}
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME, false);

			#endregion

			return false;
		}

		#endregion

		#region Non-public method : PopulateItemTypesDropDownFromSources

		/// <summary>
		/// Fetches content types for every current scope through the process manager while a modal
		/// progress dialog is shown. The completion handler is subscribed before the request
		/// starts, and it rebuilds the drop-down.
		/// </summary>
		private void PopulateItemTypesDropDownFromSources()
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm.PopulateItemTypesDropDownFromSources";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			Dictionary<string, string> stringValues = new Dictionary<string, string>();
			string value = StringExpander.ExpandTokenisedString(Resources.STR_LOADING_ITEM_TYPES);
			// Maps the operation name the progress dialog reports to the expanded loading text
			// shown as its label.
			stringValues.Add("Valnenix.PowerControls.SharePoint.ProcessManager.GetContentTypes", value);

			SharePointProcessManager manager = SharePointProcessManager.GetInstance();
			ProgressDialog progressDlg = new ProgressDialog();
			manager.GetContentTypesCompleted += manager_GetContentTypesCompleted;
			// Receives a read-only view of the scope list.
			IAsyncOperation action = manager.GetContentTypesAsync(myScopeProviders.AsReadOnly(), null);
			action.ProgressLabelMappings = stringValues;
			progressDlg.ShowTipOfTheDay = false;

			progressDlg.ShowDialog(this, action);

			progressDlg.ClosedEvent.WaitOne();  // must wait for closed event, or else events are missed

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		/// <summary>
		/// Unsubscribes first, so each request runs this handler once and repeated clicks do not
		/// pile up handlers. On cancel or error nothing changes: the flag stays false and the fetch
		/// button stays enabled for a retry.
		/// </summary>
		private void manager_GetContentTypesCompleted(GetContentTypesCompletedEventArgs eventArgs)
		{
			SharePointProcessManager.GetInstance().GetContentTypesCompleted -= manager_GetContentTypesCompleted;

			if (!eventArgs.Cancelled && eventArgs.Error == null)
			{
				//
				// Populate the combo box with the received content types
				//

				float dropDownWidth = ddSearchForItemType.Width;

				// Used only to measure item text for the drop-down width.
				Graphics g = CreateGraphics();

				// Remember the currently selected item
				string strPreviouslySelectedItem = ddSearchForItemType.Text;

				// Clear the combo box
				ddSearchForItemType.Items.Clear();

				// Add the default items
				AddDefaultItemTypesToDropDown();

				//
				// Add the retrieved items to the combo box, and find the maximum length string, 
				// for the width of the dropdown part of the combo box
				//
				foreach (string contentType in eventArgs.ContentTypes)
				{
					// The drop-down widens to the longest entry. Example: a 150 pixel combo with a
					// longest type measuring 210 ends up 210 plus the scroll bar width.
					SizeF size = g.MeasureString(contentType, Font);
					if (size.Width > dropDownWidth)
						dropDownWidth = size.Width;
					ddSearchForItemType.Items.Add(contentType);
				}

				ddSearchForItemType.DropDownWidth = (int)dropDownWidth + SystemInformation.VerticalScrollBarWidth;
				// The earlier selection is found again by exact text. If it is no longer in the
				// list, FindStringExact returns -1 and the selection is cleared.
				ddSearchForItemType.SelectedIndex = ddSearchForItemType.FindStringExact(strPreviouslySelectedItem);

				populateContentTypesButton.Enabled = false;	// disable since there are no more to retrieve now

				// Stays true until AddToScopes adds a source; SetControlStates keeps the fetch
				// button disabled meanwhile.
				allSourceContentTypesLoaded = true;
			}
		}

		#endregion

		#region Non-public method : GetAllItemsString

		/// <summary>
		/// All items is sent as an empty item type string. FindSelectedIndexFor maps an empty
		/// string back to the All items entry when restoring.
		/// </summary>
		private void GetAllItemsString(out string searchInItems)
		{
			searchInItems = "";
		}

		#endregion

		#region Non-public method : SetFormStatusForSearchStart

		/// <summary>
		/// Disables every input, makes Escape trigger Stop, then raises the in-progress flag.
		/// SetControlStates then re-enables Stop and shows the progress bar, and SetSizeLimits
		/// reapplies the window limits.
		/// </summary>
		private void SetFormStatusForSearchStart()
		{
			SetControlsEnablement(false);

			this.CancelButton = btnStop;

			mySearchInProgress = true;
			SetControlStates();
			SetSizeLimits();
		}

		#endregion

		#region Non-public method : SetControlsEnabled

		/// <summary>
		/// Broad on or off switch for the input controls, including Close and Stop. It leaves
		/// hcbGeolocation and the menus to SetControlStates, which must run afterwards to restore
		/// the finer rules.
		/// </summary>
		private void SetControlsEnablement(bool enabled)
        {
            rbSearchIn.Enabled = enabled;
            rbSearchInResults.Enabled = enabled;
            btnBrowse.Enabled = enabled;
            btnFindNow.Enabled = enabled;
            btnClose.Enabled = enabled;
            btnClearFields.Enabled = enabled;
            btnStop.Enabled = enabled;
            btnPrevious.Enabled = enabled;
            btnClearResults.Enabled = enabled;
            dtpModifiedBefore.Enabled = enabled;
            cbModifiedBefore.Enabled = enabled;
            dtpModifiedAfter.Enabled = enabled;
            cbModifiedAfter.Enabled = enabled;
            dtpCreatedBefore.Enabled = enabled;
            cbCreatedBefore.Enabled = enabled;
            hddModifiedBy.Enabled = enabled;
            hddCreatedBy.Enabled = enabled;
            ddSearchIn.Enabled = enabled;
            hddExcludeWords.Enabled = enabled;
            hddSearchForWords.Enabled = enabled;
            hddCustomItemTypes.Enabled = enabled;
            dtpCreatedAfter.Enabled = enabled;
            cbCreatedAfter.Enabled = enabled;
            ddSearchForItemType.Enabled = enabled;
            btnBrowse.Enabled = enabled;
            rbSearchIn.Enabled = enabled;
            populateContentTypesButton.Enabled = enabled;
            tbScope.Enabled = enabled;
        }

		#endregion

		#region Non-public method : SetFormStatusForSearchEnd

		/// <summary>
		/// Re-enables the inputs, clears the in-progress flag, returns Escape to Close and marks
		/// results as visible. SetControlStates then disables what the current state forbids, such
		/// as Previous when the stack is empty.
		/// </summary>
		private void SetFormStatusForSearchEnd()
		{
			SetControlsEnablement(true);
			mySearchInProgress = false;
			this.CancelButton = btnClose;
			myResultsShouldBeVisible = true;
			SetControlStates();
			SetSizeLimits();
		}

		#endregion

		#region Non-public method : PopulateSearchResults

		/// <summary>
		/// Loads myCurrentSearchResults into the grid. With no current results it empties and
		/// disables the grid and clears the visibility flag before returning.
		/// </summary>
		private void PopulateSearchResults()
		{
			dgResultsPanel.Visible = true;

			if (myCurrentSearchResults == null)
			{
				myResultsShouldBeVisible = false;
				dgResults.ClearGrid();
				dgResults.Enabled = false;
				return;
			}
			// On the first results since the panel was hidden, SetSizeLimits lifts the collapsed
			// maximum before the height is raised to the full height, and the grid is enabled.
			if (!myResultsShouldBeVisible)
			{
				myResultsShouldBeVisible = true;
				SetSizeLimits();
				if (Height <= heightWithoutResultsVisible)
					Height = heightWithResultsVisible;
				dgResults.Enabled = true;
			}

			// A new list provider is made for every load. The previous provider's current columns,
			// passed through Copy(), are applied to it so the user's column arrangement carries
			// over between searches.
			SharePointSearchIListProvider newIListProvider = new SharePointSearchIListProvider(myCurrentSearchResults.SearchResults);

			if (myCurrentIListProvider != null)
			{
				newIListProvider.SetCurrentColumns(myCurrentIListProvider.GetCurrentColumns().Copy());
			}

			myCurrentIListProvider = newIListProvider;
			// Loads asynchronously, formatting cells with the provider passed to the constructor.
			dgResults.LoadItemsAsync(myCurrentIListProvider, listFormatProvider);
		}

		#endregion

		#region Non-public method : SetCriteria

		/// <summary>
		/// Restores the form from a stored search. Each stored entry gives back its
		/// ScopeInformation and writes the items saved at search time into that provider's Scope,
		/// replacing the current selection. The cast requires the list shape built by
		/// CopyScopeInformation.
		/// </summary>
		private void PopulateCriteria(SharePointSearchCriteria searchCriteria)
		{
			myScopeProviders = new List<ScopeInformation>();
			foreach (StoredScopeInformation info in (List<StoredScopeInformation>)searchCriteria.ScopeInformation)
			{
				ScopeInformation newInfo = (ScopeInformation) info.ScopeInformation;
				newInfo.SearchProvider.Scope = info.SearchItems;
				myScopeProviders.Add(newInfo);
			}

			if (searchCriteria.SearchInResults)
			{
				rbSearchInResults.Checked = true;
			}
			else
			{
				rbSearchIn.Checked = true;
			}
			// Runs after the providers are restored, so the box describes the restored scopes.
			SetScopeTextBox();

			// A saved content type name is found because FindSelectedIndexFor quotes each entry
			// before comparing. If no entry matches, for example when content types are not loaded
			// now or the text came from Custom such as alpha beta,gamma, Custom is selected and
			// the saved string goes into the custom box.
			ddSearchForItemType.SelectedIndex = FindSelectedIndexFor(ddSearchForItemType, searchCriteria.ItemTypeText);

			if (ddSearchForItemType.SelectedIndex == -1)
			{
				// The Custom label is quoted the same way FindSelectedIndexFor quotes entries, so
				// a label containing a space still matches.
				ddSearchForItemType.SelectedIndex = FindSelectedIndexFor(ddSearchForItemType, QuoteIfNeeded(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_CUSTOM_ITEMS)));
				hddCustomItemTypes.Text = searchCriteria.ItemTypeText;
			}

			hddSearchForWords.Text = searchCriteria.SearchForWordsText;
			hddExcludeWords.Text = searchCriteria.ExcludeWordsText;
			// Reverse of GetFieldsToSearch; an enum value outside the three known ones throws.
			switch (searchCriteria.SearchIn)
			{
			case FieldsToSearch.PropertiesOnly:
				ddSearchIn.SelectedIndex = 0;
				break;
			case FieldsToSearch.PropertiesAndContentSingle:
				ddSearchIn.SelectedIndex = 1;
				break;
			case FieldsToSearch.PropertiesAndContentMultiple:
				ddSearchIn.SelectedIndex = 2;
				break;
			default:
                throw new System.ComponentModel.InvalidEnumArgumentException("'searchCriteria.SearchIn' is not valid.");
			}
			hddCreatedBy.Text = searchCriteria.CreatedByText;
			hddModifiedBy.Text = searchCriteria.ModifiedByText;
			SetDate(cbCreatedAfter, dtpCreatedAfter, searchCriteria.CreatedOnOrAfter);
			SetDate(cbCreatedBefore, dtpCreatedBefore, searchCriteria.CreatedOnOrBefore);
			SetDate(cbModifiedAfter, dtpModifiedAfter, searchCriteria.ModifiedOnOrAfter);
			SetDate(cbModifiedBefore, dtpModifiedBefore, searchCriteria.ModifiedOnOrBefore);
			hcbGeolocation.Text = searchCriteria.GeolocationString;
		}

		/// <summary>
		/// Case-insensitive search in which each entry is passed through QuoteIfNeeded before
		/// comparing. An empty or null value looks up the All items entry instead. Returns -1 when
		/// nothing matches.
		/// </summary>
		private int FindSelectedIndexFor(ComboBox ddSearchForItemType, string itemTypes)
		{
			if (string.IsNullOrEmpty(itemTypes))
			{
				return FindSelectedIndexFor(ddSearchForItemType, QuoteIfNeeded(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_ALL_ITEMS)));
			}
			else
			{
				for (int ctr = 0; ctr < ddSearchForItemType.Items.Count; ctr++)
				{
					if (QuoteIfNeeded(ddSearchForItemType.Items[ctr].ToString().ToLower()) == itemTypes.ToLower())
					{
						return ctr;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// A null date clears the checkbox and resets the picker to today; a value ticks the box
		/// and shows that value.
		/// </summary>
		private void SetDate(CheckBox checkBox, DateTimePicker dateTimePicker, DateTime? dateTime)
		{
			if (!dateTime.HasValue)
			{
				dateTimePicker.Value = DateTime.Today;
				checkBox.Checked = false;
			}
			else
			{
				dateTimePicker.Value = dateTime.Value;
				checkBox.Checked = true;
			}
		}

		#endregion

		#region Non-public method : SetSizeLimits

		/// <summary>
		/// Switches between two window modes driven by myResultsShouldBeVisible. Each assignment is
		/// guarded so unchanged limits are not set again.
		/// </summary>
		private void SetSizeLimits()
		{
			dgResultsPanel.Visible = myResultsShouldBeVisible;

			if (myResultsShouldBeVisible)
			{
				// Expanded mode: no maximum size, maximizing fills the working area of this form's
				// screen, and the minimum height is the full designer height.
				MaximumSize = new Size();       // Removes the maximum size constraint
                if ((MaximizedBounds.Height != Screen.GetWorkingArea(this).Height) || (MaximizedBounds.Width != Screen.GetWorkingArea(this).Width))
				{
                    MaximizedBounds = new Rectangle(0, 0, Screen.GetWorkingArea(this).Width, Screen.GetWorkingArea(this).Height);
				}
                if (MinimumSize.Height != heightWithResultsVisible)
                {
                    MinimumSize = new Size(MinimumSize.Width, heightWithResultsVisible);
                }
            }
            else
            {
                // Collapsed mode pins both minimum and maximum height to the collapsed height, so
                // only the width can change.
                if (MinimumSize.Height != heightWithoutResultsVisible)
                {
                    MinimumSize = new Size(MinimumSize.Width, heightWithoutResultsVisible);
                }

				// Set the maximum size width to the width of all screens
				int totalScreenWidth = 0;
				// The width cap is the sum of all working-area widths; for example, screens 1920
				// and 1280 wide give 3200.
				foreach (Screen theScreen in Screen.AllScreens)
				{
					totalScreenWidth += theScreen.WorkingArea.Width;
				}
				if (MaximumSize.Width != totalScreenWidth || MaximumSize.Height != heightWithoutResultsVisible)
				{
					MaximumSize = new Size(totalScreenWidth, heightWithoutResultsVisible);
				}

				// Maximizing while collapsed keeps the collapsed height and spans the current
				// screen's width.
				if (MaximizedBounds.Width != Screen.GetWorkingArea(this).Width || MaximizedBounds.Height != heightWithoutResultsVisible)
				{
					MaximizedBounds = new Rectangle(0, 0, Screen.GetWorkingArea(this).Width, heightWithoutResultsVisible);
				}
            }
		}

		#endregion

		#region Event handling methods

		/// <summary>
		/// While a search runs, closing cancels the search, vetoes this close and starts tmrCloser,
		/// which closes again once the flag clears. Otherwise it saves the window placement,
		/// releases results, scope items and the previous-search stack, then hides the form.
		/// </summary>
		private void SharePointSearchForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (mySearchInProgress && myProgressDisplay != null)
			{
				myProgressDisplay.Cancel = true;
				e.Cancel = true;
				tmrCloser.Enabled = true;   // 0.5 sec delayed closing - allows the search to be cleaned up properly first.
			}
			else
			{
				// Here, write the current window location, to be retrieved the next time this form is opened
				PowerControlsStaticFunctions.SetWindowInformation(FormPreference.SearchForm, Location, Size, WindowState);

				// Clear all memory variables holding the data for efficiency and stability
				dgResults.ClearGrid();
				// Nulls each provider's Scope list; these providers can outlive the window.
				if (myScopeProviders != null)
				{
					foreach (ScopeInformation info in myScopeProviders)
					{
						info.SearchProvider.Scope = null;
					}
				}
				myCurrentSearchResults = null;
				myCurrentIListProvider = null;
				if (myPreviousResults != null)
				{
					myPreviousResults.Clear();
				}
				this.Hide();	// Hides the form for window destruction, any other time it's 'Hide()' so it can be refilled.
			}
		}

		/// <summary>
		/// Also wired to the combo's Click event, so the states refresh on click as well as on
		/// selection change.
		/// </summary>
		private void ddSearchForItemType_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetControlStates();
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm.browseButton_Click";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			// The dialog receives the live scope list itself. Only IncludeSubFolders is read back,
			// after which the scope text is rebuilt from the providers.
			SharePointSearchScopeSelectionForm form = new SharePointSearchScopeSelectionForm(mySearchRootNode, myScopeProviders, myIncludeSubFolders, _treeviewImageList);

			if (form.ShowDialog(this) == DialogResult.OK)
			{
				myIncludeSubFolders = form.IncludeSubFolders;
				SetScopeTextBox();
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		/// <summary>
		/// Gate chain before a search starts: save history, base licence, search library, then the
		/// advanced-search agent when content is searched. Any failure returns with nothing
		/// started. After that, criteria validation, scope choice and the content agents are
		/// checked; the current search is pushed onto the stack, the asynchronous search starts and
		/// its progress display begins.
		/// </summary>
		private void btnFindNow_Click(object sender, EventArgs e)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::btnFindNow_Click";
			Logger.MethodStart(METHOD_NAME);

			#endregion

			// History is saved even if one of the checks below stops the search.
			PutHistoryLists();

			string errMsg = StringExpander.ExpandTokenisedString(Resources.STR_LIC_ERROR_SEARCH);
			if (!SharePointClmSecurity.ValidateLicensing(this, errMsg))
			{
				#region Post-execution logging

				Logger.MethodEnd(METHOD_NAME, errMsg);

				#endregion
				return;
			}
			if (!searchLibraryValidator.IsSearchLibraryPresent())
			{
				string message = "Advanced searching unavailable: download the full version to search.";
				MessageBox.Show(message);
				Logger.MethodEnd(METHOD_NAME, message);
				return;
			}
			// If a search type is specified, need an agent, so need to check this before going
			// any further.
			if (ddSearchIn.SelectedIndex > 0)	// Only needs to check for one of the search properties
			{
				// Only a content search (index above 0) needs this agent. On failure the choice
				// reverts to properties only and the user must press Find Now again.
				var agents = new List<PowerControlsAgent> {PowerControlsAgent.AdvancedSearchSharePoint};
				if (!SharePointClmSecurity.ValidateLicensing(this, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_ADVANCED_SEARCH_SHAREPOINT), agents))
				{
					// Revert to default if validation fails
					ddSearchIn.SelectedIndex = 0;
					#region Post-execution logging

					Logger.MethodEnd(METHOD_NAME, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_ADVANCED_SEARCH_SHAREPOINT));

					#endregion
					return;
				}
			}

			SharePointSearchCriteria searchCriteria;
			// The criteria keep a snapshot of the scopes and of the search-in-results choice, so
			// Previous can restore both.
			if (GetSearchCriteria(CopyScopeInformation(), rbSearchInResults.Checked, out searchCriteria))
			{
				List<ScopeInformation> scopes;
				// Searching within results wraps the current result items in one
				// SharePointSearcher with an empty path. That radio is enabled only when
				// myCurrentSearchResults is set.
				if (rbSearchIn.Checked)
				{
					scopes = myScopeProviders;
				}
				else
				{
					scopes = new List<ScopeInformation>();
					scopes.Add(new ScopeInformation(new SharePointSearcher(myCurrentSearchResults.SearchResults.Items), ""));
				}

				// A content search also needs both the cloud and advanced agents. If that check
				// fails, the method returns before any state changes.
				var cloudAgents = new List<PowerControlsAgent> {PowerControlsAgent.CloudAccessSp, PowerControlsAgent.AdvancedSearchSharePoint};
				if (searchCriteria.SearchInFields == FieldsToSearch.PropertiesAndContentSingle ||
				    searchCriteria.SearchInFields == FieldsToSearch.PropertiesAndContentMultiple)
				{
					if (!SharePointClmSecurity.ValidateLicensingAgentsOnly(this, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_ADVANCED_SEARCH_SHAREPOINT), cloudAgents))
					{
						return;
					}
				}

				#region Post-execution logging

				Logger.Write("Search criteria obtained successfully.");

				#endregion

				SetFormStatusForSearchStart();
					
				// The displayed search goes on the stack before it is replaced, so Previous can
				// return to it.
				if (myCurrentSearchResults != null)
				{
					myPreviousResults.Add(myCurrentSearchResults);
				}

				// Placeholder pairing the new criteria with a fresh results object until
				// manager_RunSearchCompleted replaces it.
				myCurrentSearchResults = new SharePointSearchCriteriaAndResults(searchCriteria, new SharePointSearchResults(GetSpecialColumnID, StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE)));

				SharePointProcessManager manager = SharePointProcessManager.GetInstance();
				// RunSearchASync starts the operation, and the returned info drives the progress
				// bar and label.
				myProgressDisplay = new SharePointSearchProgressDisplay((AsyncOperationInfo)manager.RunSearchASync(scopes, searchCriteria, null, GetSpecialColumnID), toolStripProgressBar1, lblSearchProgress, searchCriteria);
				manager.RunSearchCompleted += manager_RunSearchCompleted;
				// Cleared so stale rows do not show while the search runs.
				dgResults.ClearGrid();
				myProgressDisplay.Go();
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		/// <summary>
		/// Pairs each scope with its provider's Scope list at this moment. PopulateCriteria writes
		/// those lists back, and the result is typed as object to fit the criteria's
		/// ScopeInformation field.
		/// </summary>
		private object CopyScopeInformation()
		{
			List<StoredScopeInformation> result = new List<StoredScopeInformation>();
			foreach (ScopeInformation info in myScopeProviders)
			{
				ISearchProvider provider = info.SearchProvider;
				result.Add(new StoredScopeInformation( info, provider.Scope));
			}
			return result;
		}

		/// <summary>
		/// Given to the results and the search so that columns named with the expanded item path,
		/// source number or title texts are treated as special. Any other name is NotAnIDColumn.
		/// </summary>
		private SearchItemInfo.SearchResultsSpecialColumnID GetSpecialColumnID(string columnName)
		{
			if (StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_ITEM_PATH) == columnName)
			{
				return SearchItemInfo.SearchResultsSpecialColumnID.ItemPath;
			}
			if (StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_RESULTS_SOURCE_NO) == columnName)
			{
				return SearchItemInfo.SearchResultsSpecialColumnID.SourceNo;
			}
			if (StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_TITLE) == columnName)
			{
				return SearchItemInfo.SearchResultsSpecialColumnID.Title;
			}
			return SearchItemInfo.SearchResultsSpecialColumnID.NotAnIDColumn;
		}

		/// <summary>
		/// Unsubscribes, replaces the placeholder with the returned criteria and results, fills the
		/// grid and ends search mode. Clearing mySearchInProgress here is what lets a pending
		/// tmrCloser close the form.
		/// </summary>
		private void manager_RunSearchCompleted(RunSearchCompletedEventArgs eventArgs)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::mp_RunSearchCompleted";
			Logger.MethodStart(METHOD_NAME);

			#endregion
			SharePointProcessManager.GetInstance().RunSearchCompleted -= manager_RunSearchCompleted;

			myCurrentSearchResults = new SharePointSearchCriteriaAndResults(eventArgs.SearchCriteria, (SharePointSearchResults)eventArgs.SearchResults);

			PopulateSearchResults();

			SetFormStatusForSearchEnd();

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		/// <summary>
		/// Wired to both TextChanged and Click, so Find Now re-evaluates the empty custom text rule
		/// on every edit.
		/// </summary>
		private void tbCustomItemTypes_TextChanged(object sender, EventArgs e)
		{
			SetControlStates();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			// Only requests cancellation. The controls stay in search mode until
			// SetFormStatusForSearchEnd clears the flag.
			myProgressDisplay.Cancel = true;
		}

		private void SharePointSearchForm_Resize(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Pops the most recent stored search and shows it. The search on screen is discarded, not
		/// pushed back. Example: stack [A, B] with C shown makes B current and leaves [A]; C cannot
		/// be returned to.
		/// </summary>
		private void btnPrevious_Click(object sender, EventArgs e)
		{
			if (myPreviousResults.Count > 0)
			{
				//
				// Load the last previous search into the window (ie. the one at the highest index of the list)
				//
				int index = myPreviousResults.Count - 1;

				myCurrentSearchResults = myPreviousResults[index];
				myPreviousResults.RemoveAt(index);

				// Criteria are restored before the grid reloads, and SetFormStatusForSearchEnd
				// marks results visible and recomputes the button states.
				PopulateCriteria(myCurrentSearchResults.Criteria as SharePointSearchCriteria);
				PopulateSearchResults();
				SetFormStatusForSearchEnd();

				// Previous is now disabled, so focus moves to Find Now.
				if (myPreviousResults.Count == 0)
					btnFindNow.Focus();
			}
		}

		private void btnClearResults_Click(object sender, EventArgs e)
		{
			// Clear all memory variables holding the data for efficiency
			myCurrentSearchResults = null;
			myPreviousResults.Clear();

			// Remove the results datagrid view from the form
			myResultsShouldBeVisible = false;

			// Re-assign the form's limits
			SetSizeLimits();

			// Set the focus to a good default control
			hddSearchForWords.Focus();

			// With no current results this empties and disables the grid, and SetControlStates
			// then disables Clear Results and forces the scope radio back on.
			PopulateSearchResults();
			SetControlStates();
		}

		private void btnClearFields_Click(object sender, EventArgs e)
		{
			// Scope selection and results are kept; only the criteria fields reset.
			SetDefaultSearchFields();
		}

		/// <summary>
		/// Recomputes the context menu items just before the menu opens. Copy and Select All are
		/// not changed here.
		/// </summary>
		private void dgResults_ContextMenuNeeded(object sender, DataGridContextMenuNeededEventArgs e)
		{
			int selectedCount = dgResults.SelectedRowCount;

			sourceDataGridOpenMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenItem(dgResults, selectedCount);
			sourceDataGridOpenFileStreamMenuItem.Enabled = PowerControlsStaticFunctions.AllowOpenFileStream(dgResults, selectedCount);
			sourceDataGridExportMenuItem.Enabled = selectedCount > 0;
			sourceDataGridSaveAttachmentsMenuItem.Enabled = PowerControlsStaticFunctions.AllowSaveAttachments(dgResults, selectedCount);
			sourceDataGridPreviousVersionsMenuItem.Enabled = PowerControlsStaticFunctions.AllowPreviousVersions(dgResults, selectedCount);
			if (myShowPreviousVersionFormDelegate == null)
			{
				sourceDataGridPreviousVersionsMenuItem.Enabled = false;
			}

			e.MenuStrip = mySourceDataGridContextMenuStrip;
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Shares the Close button's path, including the FormClosing veto while a search runs.
			btnClose_Click(sender, e);	// Behave just as if the close button had been used.
		}

		private void dgResults_SelectionChanged(object sender, EventArgs e)
		{
			// Menu enablement depends on the selection count, so it is recomputed on every
			// selection change.
			SetControlStates();
		}

		/// <summary>
		/// Shared by the grid's open event and both Open menu items. It acts only with exactly one
		/// selected object found in the current results, passing that object's source number to the
		/// delegate.
		/// </summary>
		private void dgResults_OpenSelectedItems(object sender, EventArgs e)
		{
			if (myShowOpenItemFormDelegate != null)
			{
				List<IPowerControlsObject> objects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dgResults);

				if (objects != null && objects.Count == 1)
				{
					SharePointItem item = objects[0] as SharePointItem;
					SearchItemInfo info = myCurrentSearchResults.GetItemInfo(item);
					if (info != null)
					{
						myShowOpenItemFormDelegate(this, dgResults, info.SourceNumber, false);
					}
				}
			}
		}

		private void dgResults_OpenFileStream(object sender, EventArgs e)
		{
			PowerControlsStaticFunctions.OpenFileStream(dgResults);
		}

		private void sourceDataGridCopyMenuItem_Click(object sender, EventArgs e)
		{
			// The selection is passed to the shared clipboard as returned, whatever its count.
			List<IPowerControlsObject> objects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dgResults);
			SharePointClipboard.GetInstance().AddClipboardData(objects);
		}

		private void sourceDataGridSelectAllMenuItem_Click(object sender, EventArgs e)
		{
			dgResults.SelectAll();
		}

		/// <summary>
		/// Exports only a non-empty selection; otherwise it logs an error and does nothing.
		/// </summary>
		private void sourceDataGridExportMenuItem_Click(object sender, EventArgs e)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::sourceDataGridExportMenuItem_Click";
			Logger.MethodStart(METHOD_NAME);

			#endregion
			const string ERROR_MESSAGE = "attempted to Export an item but there are no selected objects.";

			List<IPowerControlsObject> objects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dgResults);
			if (objects != null && objects.Count > 0)
			{
				SharePointProcessManager.ExportObject(objects, this, _treeviewImageList, helpProvider);
			}
			else
			{
				Logger.Write(METHOD_NAME + " " + ERROR_MESSAGE, System.Diagnostics.TraceLevel.Error);
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		/// <summary>
		/// Acts only when AllowSaveAttachments allows it and exactly one object is selected. The
		/// attachments dialog picks the attachments and the target path, and saving happens only if
		/// the dialog returns OK.
		/// </summary>
		private void sourceDataGridSaveAttachmentsMenuItem_Click(object sender, EventArgs e)
		{
			#region Pre-execution logging

			const string METHOD_NAME = "SharePointSearchForm::sourceDataGridSaveAttachmentsMenuItem_Click";
			Logger.MethodStart(METHOD_NAME);

			#endregion
			const string ERROR_MESSAGE = "attempted to Save an item's Attachments but their are no selected objects.";
			const string ERROR_MESSAGE_2 = "attempted to Save an item's Attachments but more then one item was selected.";

            int selectedCount = dgResults.SelectedRowCount;
            if (PowerControlsStaticFunctions.AllowSaveAttachments(dgResults, selectedCount))
            {
                List<IPowerControlsObject> objects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dgResults);

				if (objects != null && objects.Count == 1)
				{
					SharePointSaveAttachmentsDialog dlg = new SharePointSaveAttachmentsDialog(objects[0], helpProvider);

					if (DialogResult.OK == dlg.ShowDialog(this))
					{
                        PowerControlsStaticFunctions.SaveAttachments(objects[0], dlg.SelectedAttachments, dlg.SaveAttachmentsPath, new LicenseProvider());   
					}
				}
				else if (objects == null)
				{
					Logger.Write(METHOD_NAME + " " + ERROR_MESSAGE, System.Diagnostics.TraceLevel.Error);
				}
				else
				{
					Logger.Write(METHOD_NAME + " " + ERROR_MESSAGE_2, System.Diagnostics.TraceLevel.Error);
				}
			}

			#region Post-execution logging

			Logger.MethodEnd(METHOD_NAME);

			#endregion
		}

		/// <summary>
		/// Shared by the Tools menu and the context menu. It needs one selected item found in the
		/// current results, and passes null for the columns.
		/// </summary>
		private void sourceDataGridPreviousVersionsMenuItem_Click(object sender, EventArgs e)
		{
			if (myShowPreviousVersionFormDelegate != null)
			{
				SharePointItem item = PowerControlsStaticFunctions.GetSingleSelectedItemFromDataGrid(dgResults) as SharePointItem;
				if (item != null)
				{
					SearchItemInfo info = myCurrentSearchResults.GetItemInfo(item);
					if (info != null)
					{
						myShowPreviousVersionFormDelegate(item, info.SourceNumber, null, dataGridViewImageList);
					}
				}
			}
		}

		/// <summary>
		/// Collapses the form and applies the collapsed limits before restoring the saved location,
		/// size and state. The restored size is therefore clamped by those limits, so a saved tall
		/// height comes back at the collapsed height.
		/// </summary>
		private void SharePointSearchForm_Load(object sender, EventArgs e)
		{
            Size = new Size(Size.Width, heightWithoutResultsVisible);
            SetSizeLimits();

            // Locate the form in the last know good location
            Point point;
            Size size;
            FormWindowState state;
            PowerControlsStaticFunctions.GetWindowInformation(this, FormPreference.SearchForm, out point, out size, out state);

            Location = point;
            Size = size;
            WindowState = state;

			hddSearchForWords.Focus(); // Careful, doing this in the constructor times the control out as a not visible control.
		}

		/// <summary>
		/// Packs the selected objects under the "System.Object" format without conversion and
		/// allows only a copy drop.
		/// </summary>
		private void dgResults_BeginDrag(object sender, EventArgs e)
		{
			List<IPowerControlsObject> objects = PowerControlsStaticFunctions.GetSelectedDataGridObjects(dgResults);
			DataObject dataObject = new DataObject();
			dataObject.SetData("System.Object", false, objects);
			DoDragDrop(dataObject, DragDropEffects.Copy);
		}

		/// <summary>
		/// Choosing a content search checks the cloud agent first, then the advanced-search agent.
		/// Either failure resets the index to 0, which raises this handler again with index 0,
		/// where it does nothing. btnFindNow_Click checks again before searching.
		/// </summary>
		private void ddSearchIn_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ddSearchIn.SelectedIndex > 0)	// Only needs to check for one of the search properties
			{
				if (!SharePointClmSecurity.ValidateLicensingAgentOnly(this, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_ADVANCED_SEARCH_SHAREPOINT),  PowerControlsAgent.CloudAccessSp))
				{
					// Revert to default if Cloud agent validation fails
					ddSearchIn.SelectedIndex = 0;
					return;
				}
				var agents = new List<PowerControlsAgent> {PowerControlsAgent.AdvancedSearchSharePoint};
				if (!SharePointClmSecurity.ValidateLicensing(this, StringExpander.ExpandTokenisedString(Resources.STR_AGENT_ADVANCED_SEARCH_SHAREPOINT), agents))
				{
					// Revert to default if base validation fails
					ddSearchIn.SelectedIndex = 0;
				}
			}
		}

		private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}

		private void SharePointSearchForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			ShowHelp();
		}

        /// <summary>
        /// Cancelling stops the default help-button behaviour, so the caption button opens the help
        /// topic directly.
        /// </summary>
        private void SharePointSearchForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ShowHelp();
            e.Cancel = true;
        }

		/// <summary>
		/// While the search is still running the timer keeps ticking and nothing happens. Once
		/// mySearchInProgress is false, it stops, releases the data and calls Close again, and
		/// FormClosing then takes its normal branch.
		/// </summary>
		private void tmrCloser_Tick(object sender, EventArgs e)
		{
			if (!mySearchInProgress) // If the search form is closing
			{
				tmrCloser.Enabled = false;
				foreach (ScopeInformation info in myScopeProviders)
				{
					info.SearchProvider.Scope = null;
				}
				myCurrentSearchResults = null;
				myCurrentIListProvider = null;
				myPreviousResults.Clear();

				Close();
			}
		}

		/// <summary>
		/// Blocks on the modal progress dialog until the content type request finishes.
		/// </summary>
		private void populateContentTypesButton_Click(object sender, EventArgs e)
		{
			PopulateItemTypesDropDownFromSources();
		}

		private void dgResults_ArrangeColumnsHelpRequested(object sender, EventArgs e)
		{
			helpProvider.ShowHelpTopic(HelpTopic.ArrangeColumns);
		}

		/// <summary>
		/// The same picker rule as in SetControlStates, applied immediately when a checkbox is
		/// toggled.
		/// </summary>
		private void cbCreatedBefore_CheckedChanged(object sender, EventArgs e)
		{
			dtpCreatedBefore.Enabled = cbCreatedBefore.Enabled && cbCreatedBefore.Checked;
		}

		private void cbCreatedAfter_CheckedChanged(object sender, EventArgs e)
		{
			dtpCreatedAfter.Enabled = cbCreatedAfter.Enabled && cbCreatedAfter.Checked;
		}

		private void cbModifiedAfter_CheckedChanged(object sender, EventArgs e)
		{
			dtpModifiedAfter.Enabled = cbModifiedAfter.Enabled && cbModifiedAfter.Checked;
		}

		private void cbModifiedBefore_CheckedChanged(object sender, EventArgs e)
		{
			dtpModifiedBefore.Enabled = cbModifiedBefore.Enabled && cbModifiedBefore.Checked;
		}

		#endregion

		#region Windows Form Designer generated code

        /// <summary>
        /// Designer-built layout: the input panel above and the results panel below. Several events
        /// share handlers: item type SelectedIndexChanged and Click; custom types TextChanged and
        /// Click; and the menu items with their context menu twins. The grid runs in virtual mode
        /// and is filled through a list provider. The designer's item type entries are replaced in
        /// the constructor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointSearchForm));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.lblSearchProgress = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.controlsPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.rbSearchIn = new System.Windows.Forms.RadioButton();
			this.lblGeolocation = new System.Windows.Forms.Label();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.hcbGeolocation = new Valnenix.Controls.HistoryComboBox();
			this.rbSearchInResults = new System.Windows.Forms.RadioButton();
			this.btnFindNow = new System.Windows.Forms.Button();
			this.tbScope = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.ddSearchForItemType = new System.Windows.Forms.ComboBox();
			this.btnClearFields = new System.Windows.Forms.Button();
			this.lblSearchForItemType = new System.Windows.Forms.Label();
			this.btnStop = new System.Windows.Forms.Button();
			this.cbCreatedAfter = new System.Windows.Forms.CheckBox();
			this.btnPrevious = new System.Windows.Forms.Button();
			this.dtpCreatedAfter = new System.Windows.Forms.DateTimePicker();
			this.btnClearResults = new System.Windows.Forms.Button();
			this.hddCustomItemTypes = new Valnenix.Controls.HistoryComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.lblCustomItemTypes = new System.Windows.Forms.Label();
			this.lblVertButSep = new System.Windows.Forms.Label();
			this.lblSearchForWords = new System.Windows.Forms.Label();
			this.populateContentTypesButton = new System.Windows.Forms.Button();
			this.hddSearchForWords = new Valnenix.Controls.HistoryComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.lblExcludeWords = new System.Windows.Forms.Label();
			this.lblHorizSearchInSep = new System.Windows.Forms.Label();
			this.hddExcludeWords = new Valnenix.Controls.HistoryComboBox();
			this.dtpModifiedBefore = new System.Windows.Forms.DateTimePicker();
			this.lblSearchIn = new System.Windows.Forms.Label();
			this.cbModifiedBefore = new System.Windows.Forms.CheckBox();
			this.ddSearchIn = new System.Windows.Forms.ComboBox();
			this.dtpModifiedAfter = new System.Windows.Forms.DateTimePicker();
			this.lblCreatedBy = new System.Windows.Forms.Label();
			this.cbModifiedAfter = new System.Windows.Forms.CheckBox();
			this.hddCreatedBy = new Valnenix.Controls.HistoryComboBox();
			this.dtpCreatedBefore = new System.Windows.Forms.DateTimePicker();
			this.lblModifiedBy = new System.Windows.Forms.Label();
			this.cbCreatedBefore = new System.Windows.Forms.CheckBox();
			this.hddModifiedBy = new Valnenix.Controls.HistoryComboBox();
			this.dgResultsPanel = new System.Windows.Forms.Panel();
			this.dgResults = new Valnenix.Controls.ValnenixDataGridView();
			this.dataGridViewImageList = new System.Windows.Forms.ImageList(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuFileOpenItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuFileOpenFileStream = new System.Windows.Forms.ToolStripMenuItem();
			this.menuFileSaveAttachments = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuFileExit = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.menuEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuToolsExport = new System.Windows.Forms.ToolStripMenuItem();
			this.menuToolsPreviousVersions = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mySourceDataGridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.sourceDataGridOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sourceDataGridOpenFileStreamMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sourceDataGridCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sourceDataGridSelectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sourceDataGridExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.sourceDataGridSaveAttachmentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sourceDataGridPreviousVersionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tmrCloser = new System.Windows.Forms.Timer(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.controlsPanel.SuspendLayout();
			this.dgResultsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgResults)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.mySourceDataGridContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			//
			// toolStripContainer1.BottomToolStripPanel
			//
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.statusStrip1);
			resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
			this.toolStripContainer1.ContentPanel.Controls.Add(this.controlsPanel);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.dgResultsPanel);
			resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
			this.toolStripContainer1.Name = "toolStripContainer1";
			//
			// toolStripContainer1.TopToolStripPanel
			//
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.menuStrip1);
			// 
			// statusStrip1
			// 
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblSearchProgress,
            this.toolStripProgressBar1});
			this.statusStrip1.Name = "statusStrip1";
			// 
			// lblSearchProgress
			// 
			this.lblSearchProgress.Name = "lblSearchProgress";
			resources.ApplyResources(this.lblSearchProgress, "lblSearchProgress");
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			resources.ApplyResources(this.toolStripProgressBar1, "toolStripProgressBar1");
			// 
			// controlsPanel
			// 
			resources.ApplyResources(this.controlsPanel, "controlsPanel");
			this.controlsPanel.Controls.Add(this.label1);
			this.controlsPanel.Controls.Add(this.rbSearchIn);
			this.controlsPanel.Controls.Add(this.lblGeolocation);
			this.controlsPanel.Controls.Add(this.btnBrowse);
			this.controlsPanel.Controls.Add(this.hcbGeolocation);
			this.controlsPanel.Controls.Add(this.rbSearchInResults);
			this.controlsPanel.Controls.Add(this.btnFindNow);
			this.controlsPanel.Controls.Add(this.tbScope);
			this.controlsPanel.Controls.Add(this.btnClose);
			this.controlsPanel.Controls.Add(this.ddSearchForItemType);
			this.controlsPanel.Controls.Add(this.btnClearFields);
			this.controlsPanel.Controls.Add(this.lblSearchForItemType);
			this.controlsPanel.Controls.Add(this.btnStop);
			this.controlsPanel.Controls.Add(this.cbCreatedAfter);
			this.controlsPanel.Controls.Add(this.btnPrevious);
			this.controlsPanel.Controls.Add(this.dtpCreatedAfter);
			this.controlsPanel.Controls.Add(this.btnClearResults);
			this.controlsPanel.Controls.Add(this.hddCustomItemTypes);
			this.controlsPanel.Controls.Add(this.label8);
			this.controlsPanel.Controls.Add(this.lblCustomItemTypes);
			this.controlsPanel.Controls.Add(this.lblVertButSep);
			this.controlsPanel.Controls.Add(this.lblSearchForWords);
			this.controlsPanel.Controls.Add(this.populateContentTypesButton);
			this.controlsPanel.Controls.Add(this.hddSearchForWords);
			this.controlsPanel.Controls.Add(this.label10);
			this.controlsPanel.Controls.Add(this.lblExcludeWords);
			this.controlsPanel.Controls.Add(this.lblHorizSearchInSep);
			this.controlsPanel.Controls.Add(this.hddExcludeWords);
			this.controlsPanel.Controls.Add(this.dtpModifiedBefore);
			this.controlsPanel.Controls.Add(this.lblSearchIn);
			this.controlsPanel.Controls.Add(this.cbModifiedBefore);
			this.controlsPanel.Controls.Add(this.ddSearchIn);
			this.controlsPanel.Controls.Add(this.dtpModifiedAfter);
			this.controlsPanel.Controls.Add(this.lblCreatedBy);
			this.controlsPanel.Controls.Add(this.cbModifiedAfter);
			this.controlsPanel.Controls.Add(this.hddCreatedBy);
			this.controlsPanel.Controls.Add(this.dtpCreatedBefore);
			this.controlsPanel.Controls.Add(this.lblModifiedBy);
			this.controlsPanel.Controls.Add(this.cbCreatedBefore);
			this.controlsPanel.Controls.Add(this.hddModifiedBy);
			this.controlsPanel.Name = "controlsPanel";
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// rbSearchIn
			// 
			resources.ApplyResources(this.rbSearchIn, "rbSearchIn");
			this.rbSearchIn.Name = "rbSearchIn";
			this.rbSearchIn.TabStop = true;
			this.rbSearchIn.UseVisualStyleBackColor = true;
			// 
			// lblGeolocation
			// 
			resources.ApplyResources(this.lblGeolocation, "lblGeolocation");
			this.lblGeolocation.Name = "lblGeolocation";
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// hcbGeolocation
			// 
			resources.ApplyResources(this.hcbGeolocation, "hcbGeolocation");
			this.hcbGeolocation.HistoryProvider = null;
			this.hcbGeolocation.IgnoreCase = false;
			this.hcbGeolocation.MaxHistoryCount = 5;
			this.hcbGeolocation.Name = "hcbGeolocation";
			// 
			// rbSearchInResults
			// 
			resources.ApplyResources(this.rbSearchInResults, "rbSearchInResults");
			this.rbSearchInResults.Name = "rbSearchInResults";
			this.rbSearchInResults.TabStop = true;
			this.rbSearchInResults.UseVisualStyleBackColor = true;
			// 
			// btnFindNow
			// 
			resources.ApplyResources(this.btnFindNow, "btnFindNow");
			this.btnFindNow.Name = "btnFindNow";
			this.btnFindNow.UseVisualStyleBackColor = true;
			this.btnFindNow.Click += new System.EventHandler(this.btnFindNow_Click);
			// 
			// tbScope
			// 
			resources.ApplyResources(this.tbScope, "tbScope");
			this.tbScope.Name = "tbScope";
			this.tbScope.ReadOnly = true;
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// ddSearchForItemType
			// 
			resources.ApplyResources(this.ddSearchForItemType, "ddSearchForItemType");
			this.ddSearchForItemType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.ddSearchForItemType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.ddSearchForItemType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddSearchForItemType.FormattingEnabled = true;
			this.ddSearchForItemType.Items.AddRange(new object[] {
            resources.GetString("ddSearchForItemType.Items"),
            resources.GetString("ddSearchForItemType.Items1"),
            resources.GetString("ddSearchForItemType.Items2"),
            resources.GetString("ddSearchForItemType.Items3"),
            resources.GetString("ddSearchForItemType.Items4")});
			this.ddSearchForItemType.Name = "ddSearchForItemType";
			this.ddSearchForItemType.SelectedIndexChanged += new System.EventHandler(this.ddSearchForItemType_SelectedIndexChanged);
			this.ddSearchForItemType.Click += new System.EventHandler(this.ddSearchForItemType_SelectedIndexChanged);
			// 
			// btnClearFields
			// 
			resources.ApplyResources(this.btnClearFields, "btnClearFields");
			this.btnClearFields.Name = "btnClearFields";
			this.btnClearFields.UseVisualStyleBackColor = true;
			this.btnClearFields.Click += new System.EventHandler(this.btnClearFields_Click);
			// 
			// lblSearchForItemType
			// 
			resources.ApplyResources(this.lblSearchForItemType, "lblSearchForItemType");
			this.lblSearchForItemType.Name = "lblSearchForItemType";
			// 
			// btnStop
			// 
			resources.ApplyResources(this.btnStop, "btnStop");
			this.btnStop.Name = "btnStop";
			this.btnStop.UseVisualStyleBackColor = true;
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// cbCreatedAfter
			// 
			resources.ApplyResources(this.cbCreatedAfter, "cbCreatedAfter");
			this.cbCreatedAfter.Name = "cbCreatedAfter";
			this.cbCreatedAfter.UseVisualStyleBackColor = true;
			this.cbCreatedAfter.CheckedChanged += new System.EventHandler(this.cbCreatedAfter_CheckedChanged);
			// 
			// btnPrevious
			// 
			resources.ApplyResources(this.btnPrevious, "btnPrevious");
			this.btnPrevious.Name = "btnPrevious";
			this.btnPrevious.UseVisualStyleBackColor = true;
			this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
			// 
			// dtpCreatedAfter
			// 
			resources.ApplyResources(this.dtpCreatedAfter, "dtpCreatedAfter");
			this.dtpCreatedAfter.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpCreatedAfter.Name = "dtpCreatedAfter";
			// 
			// btnClearResults
			// 
			resources.ApplyResources(this.btnClearResults, "btnClearResults");
			this.btnClearResults.Name = "btnClearResults";
			this.btnClearResults.UseVisualStyleBackColor = true;
			this.btnClearResults.Click += new System.EventHandler(this.btnClearResults_Click);
			// 
			// hddCustomItemTypes
			// 
			resources.ApplyResources(this.hddCustomItemTypes, "hddCustomItemTypes");
			this.hddCustomItemTypes.HistoryProvider = null;
			this.hddCustomItemTypes.IgnoreCase = false;
			this.hddCustomItemTypes.MaxHistoryCount = 5;
			this.hddCustomItemTypes.Name = "hddCustomItemTypes";
			this.hddCustomItemTypes.TextChanged += new System.EventHandler(this.tbCustomItemTypes_TextChanged);
			this.hddCustomItemTypes.Click += new System.EventHandler(this.tbCustomItemTypes_TextChanged);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label8.Name = "label8";
			// 
			// lblCustomItemTypes
			// 
			resources.ApplyResources(this.lblCustomItemTypes, "lblCustomItemTypes");
			this.lblCustomItemTypes.Name = "lblCustomItemTypes";
			// 
			// lblVertButSep
			// 
			resources.ApplyResources(this.lblVertButSep, "lblVertButSep");
			this.lblVertButSep.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblVertButSep.Name = "lblVertButSep";
			// 
			// lblSearchForWords
			// 
			resources.ApplyResources(this.lblSearchForWords, "lblSearchForWords");
			this.lblSearchForWords.Name = "lblSearchForWords";
			// 
			// populateContentTypesButton
			// 
			resources.ApplyResources(this.populateContentTypesButton, "populateContentTypesButton");
			this.populateContentTypesButton.Name = "populateContentTypesButton";
			this.populateContentTypesButton.UseVisualStyleBackColor = true;
			this.populateContentTypesButton.Click += new System.EventHandler(this.populateContentTypesButton_Click);
			// 
			// hddSearchForWords
			// 
			resources.ApplyResources(this.hddSearchForWords, "hddSearchForWords");
			this.hddSearchForWords.HistoryProvider = null;
			this.hddSearchForWords.IgnoreCase = false;
			this.hddSearchForWords.MaxHistoryCount = 5;
			this.hddSearchForWords.Name = "hddSearchForWords";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label10.Name = "label10";
			// 
			// lblExcludeWords
			// 
			resources.ApplyResources(this.lblExcludeWords, "lblExcludeWords");
			this.lblExcludeWords.Name = "lblExcludeWords";
			// 
			// lblHorizSearchInSep
			// 
			resources.ApplyResources(this.lblHorizSearchInSep, "lblHorizSearchInSep");
			this.lblHorizSearchInSep.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblHorizSearchInSep.Name = "lblHorizSearchInSep";
			// 
			// hddExcludeWords
			// 
			resources.ApplyResources(this.hddExcludeWords, "hddExcludeWords");
			this.hddExcludeWords.HistoryProvider = null;
			this.hddExcludeWords.IgnoreCase = false;
			this.hddExcludeWords.MaxHistoryCount = 5;
			this.hddExcludeWords.Name = "hddExcludeWords";
			// 
			// dtpModifiedBefore
			// 
			this.dtpModifiedBefore.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			resources.ApplyResources(this.dtpModifiedBefore, "dtpModifiedBefore");
			this.dtpModifiedBefore.Name = "dtpModifiedBefore";
			// 
			// lblSearchIn
			// 
			resources.ApplyResources(this.lblSearchIn, "lblSearchIn");
			this.lblSearchIn.Name = "lblSearchIn";
			// 
			// cbModifiedBefore
			// 
			resources.ApplyResources(this.cbModifiedBefore, "cbModifiedBefore");
			this.cbModifiedBefore.Name = "cbModifiedBefore";
			this.cbModifiedBefore.UseVisualStyleBackColor = true;
			this.cbModifiedBefore.CheckedChanged += new System.EventHandler(this.cbModifiedBefore_CheckedChanged);
			// 
			// ddSearchIn
			// 
			this.ddSearchIn.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.ddSearchIn.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.ddSearchIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddSearchIn.FormattingEnabled = true;
			this.ddSearchIn.Items.AddRange(new object[] {
            resources.GetString("ddSearchIn.Items"),
            resources.GetString("ddSearchIn.Items1"),
            resources.GetString("ddSearchIn.Items2")});
			resources.ApplyResources(this.ddSearchIn, "ddSearchIn");
			this.ddSearchIn.Name = "ddSearchIn";
			this.ddSearchIn.SelectedIndexChanged += new System.EventHandler(this.ddSearchIn_SelectedIndexChanged);
			// 
			// dtpModifiedAfter
			// 
			this.dtpModifiedAfter.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			resources.ApplyResources(this.dtpModifiedAfter, "dtpModifiedAfter");
			this.dtpModifiedAfter.Name = "dtpModifiedAfter";
			// 
			// lblCreatedBy
			// 
			resources.ApplyResources(this.lblCreatedBy, "lblCreatedBy");
			this.lblCreatedBy.Name = "lblCreatedBy";
			// 
			// cbModifiedAfter
			// 
			resources.ApplyResources(this.cbModifiedAfter, "cbModifiedAfter");
			this.cbModifiedAfter.Name = "cbModifiedAfter";
			this.cbModifiedAfter.UseVisualStyleBackColor = true;
			this.cbModifiedAfter.CheckedChanged += new System.EventHandler(this.cbModifiedAfter_CheckedChanged);
			// 
			// hddCreatedBy
			// 
			resources.ApplyResources(this.hddCreatedBy, "hddCreatedBy");
			this.hddCreatedBy.HistoryProvider = null;
			this.hddCreatedBy.IgnoreCase = false;
			this.hddCreatedBy.MaxHistoryCount = 5;
			this.hddCreatedBy.Name = "hddCreatedBy";
			// 
			// dtpCreatedBefore
			// 
			this.dtpCreatedBefore.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			resources.ApplyResources(this.dtpCreatedBefore, "dtpCreatedBefore");
			this.dtpCreatedBefore.Name = "dtpCreatedBefore";
			// 
			// lblModifiedBy
			// 
			resources.ApplyResources(this.lblModifiedBy, "lblModifiedBy");
			this.lblModifiedBy.Name = "lblModifiedBy";
			// 
			// cbCreatedBefore
			// 
			resources.ApplyResources(this.cbCreatedBefore, "cbCreatedBefore");
			this.cbCreatedBefore.Name = "cbCreatedBefore";
			this.cbCreatedBefore.UseVisualStyleBackColor = true;
			this.cbCreatedBefore.CheckedChanged += new System.EventHandler(this.cbCreatedBefore_CheckedChanged);
			// 
			// hddModifiedBy
			// 
			resources.ApplyResources(this.hddModifiedBy, "hddModifiedBy");
			this.hddModifiedBy.HistoryProvider = null;
			this.hddModifiedBy.IgnoreCase = false;
			this.hddModifiedBy.MaxHistoryCount = 5;
			this.hddModifiedBy.Name = "hddModifiedBy";
			// 
			// dgResultsPanel
			// 
			resources.ApplyResources(this.dgResultsPanel, "dgResultsPanel");
			this.dgResultsPanel.Controls.Add(this.dgResults);
			this.dgResultsPanel.Name = "dgResultsPanel";
			// 
			// dgResults
			// 
			this.dgResults.AllowUserToAddRows = false;
			this.dgResults.AllowUserToDeleteRows = false;
			this.dgResults.AllowUserToOrderColumns = true;
			this.dgResults.AllowUserToResizeRows = false;
			this.dgResults.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgResults.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgResults.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgResults.ColumnImageList = this.dataGridViewImageList;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgResults.DefaultCellStyle = dataGridViewCellStyle2;
			resources.ApplyResources(this.dgResults, "dgResults");
			this.dgResults.DragSource = true;
			this.dgResults.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgResults.EnableHeadersVisualStyles = false;
			this.dgResults.Name = "dgResults";
			this.dgResults.ReadOnly = true;
			this.dgResults.RowHeadersVisible = false;
			this.dgResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgResults.StandardTab = true;
			this.dgResults.VirtualMode = true;
			this.dgResults.ContextMenuNeeded += new System.EventHandler<Valnenix.Controls.DataGridContextMenuNeededEventArgs>(this.dgResults_ContextMenuNeeded);
			this.dgResults.BeginDrag += new System.EventHandler<System.EventArgs>(this.dgResults_BeginDrag);
			this.dgResults.OpenSelectedItems += new System.EventHandler<System.EventArgs>(this.dgResults_OpenSelectedItems);
			this.dgResults.ArrangeColumnsHelpRequested += new System.EventHandler<System.EventArgs>(this.dgResults_ArrangeColumnsHelpRequested);
			this.dgResults.SelectionChanged += new System.EventHandler(this.dgResults_SelectionChanged);
			// 
			// dataGridViewImageList
			// 
			this.dataGridViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("dataGridViewImageList.ImageStream")));
			this.dataGridViewImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.dataGridViewImageList.Images.SetKeyName(0, "IMG_PAPERCLIP.png");
			// 
			// menuStrip1
			// 
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip1.Name = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileOpenItem,
            this.menuFileOpenFileStream,
            this.menuFileSaveAttachments,
            this.toolStripSeparator1,
            this.menuFileExit});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
			// 
			// menuFileOpenItem
			// 
			this.menuFileOpenItem.Name = "menuFileOpenItem";
			resources.ApplyResources(this.menuFileOpenItem, "menuFileOpenItem");
			this.menuFileOpenItem.Click += new System.EventHandler(this.dgResults_OpenSelectedItems);
			// 
			// menuFileOpenFileStream
			// 
			this.menuFileOpenFileStream.Name = "menuFileOpenFileStream";
			resources.ApplyResources(this.menuFileOpenFileStream, "menuFileOpenFileStream");
			this.menuFileOpenFileStream.Click += new System.EventHandler(this.dgResults_OpenFileStream);
			// 
			// menuFileSaveAttachments
			// 
			this.menuFileSaveAttachments.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.IMG_PAPERCLIP;
			this.menuFileSaveAttachments.Name = "menuFileSaveAttachments";
			resources.ApplyResources(this.menuFileSaveAttachments, "menuFileSaveAttachments");
			this.menuFileSaveAttachments.Click += new System.EventHandler(this.sourceDataGridSaveAttachmentsMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// menuFileExit
			// 
			this.menuFileExit.Name = "menuFileExit";
			resources.ApplyResources(this.menuFileExit, "menuFileExit");
			this.menuFileExit.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuEditCopy,
            this.menuEditSelectAll});
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
			// 
			// menuEditCopy
			// 
			this.menuEditCopy.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
			this.menuEditCopy.Name = "menuEditCopy";
			resources.ApplyResources(this.menuEditCopy, "menuEditCopy");
			this.menuEditCopy.Click += new System.EventHandler(this.sourceDataGridCopyMenuItem_Click);
			// 
			// menuEditSelectAll
			// 
			this.menuEditSelectAll.Name = "menuEditSelectAll";
			resources.ApplyResources(this.menuEditSelectAll, "menuEditSelectAll");
			this.menuEditSelectAll.Click += new System.EventHandler(this.sourceDataGridSelectAllMenuItem_Click);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolsExport,
            this.menuToolsPreviousVersions});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
			// 
			// menuToolsExport
			// 
			this.menuToolsExport.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
			this.menuToolsExport.Name = "menuToolsExport";
			resources.ApplyResources(this.menuToolsExport, "menuToolsExport");
			this.menuToolsExport.Click += new System.EventHandler(this.sourceDataGridExportMenuItem_Click);
			// 
			// menuToolsPreviousVersions
			// 
			this.menuToolsPreviousVersions.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_previous;
			this.menuToolsPreviousVersions.Name = "menuToolsPreviousVersions";
			resources.ApplyResources(this.menuToolsPreviousVersions, "menuToolsPreviousVersions");
			this.menuToolsPreviousVersions.Click += new System.EventHandler(this.sourceDataGridPreviousVersionsMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			// 
			// contentsToolStripMenuItem
			// 
			this.contentsToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_help;
			this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
			resources.ApplyResources(this.contentsToolStripMenuItem, "contentsToolStripMenuItem");
			this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
			// 
			// mySourceDataGridContextMenuStrip
			// 
			this.mySourceDataGridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sourceDataGridOpenMenuItem,
            this.sourceDataGridOpenFileStreamMenuItem,
            this.sourceDataGridCopyMenuItem,
            this.sourceDataGridSelectAllMenuItem,
            this.sourceDataGridExportMenuItem,
            this.toolStripSeparator6,
            this.sourceDataGridSaveAttachmentsMenuItem,
            this.sourceDataGridPreviousVersionsMenuItem});
			this.mySourceDataGridContextMenuStrip.Name = "sourceDataGridContextMenuStrip";
			resources.ApplyResources(this.mySourceDataGridContextMenuStrip, "mySourceDataGridContextMenuStrip");
			// 
			// sourceDataGridOpenMenuItem
			// 
			this.sourceDataGridOpenMenuItem.Name = "sourceDataGridOpenMenuItem";
			resources.ApplyResources(this.sourceDataGridOpenMenuItem, "sourceDataGridOpenMenuItem");
			this.sourceDataGridOpenMenuItem.Click += new System.EventHandler(this.dgResults_OpenSelectedItems);
			// 
			// sourceDataGridOpenFileStreamMenuItem
			// 
			this.sourceDataGridOpenFileStreamMenuItem.Name = "sourceDataGridOpenFileStreamMenuItem";
			resources.ApplyResources(this.sourceDataGridOpenFileStreamMenuItem, "sourceDataGridOpenFileStreamMenuItem");
			this.sourceDataGridOpenFileStreamMenuItem.Click += new System.EventHandler(this.dgResults_OpenFileStream);
			// 
			// sourceDataGridCopyMenuItem
			// 
			this.sourceDataGridCopyMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_copy;
			this.sourceDataGridCopyMenuItem.Name = "sourceDataGridCopyMenuItem";
			resources.ApplyResources(this.sourceDataGridCopyMenuItem, "sourceDataGridCopyMenuItem");
			this.sourceDataGridCopyMenuItem.Click += new System.EventHandler(this.sourceDataGridCopyMenuItem_Click);
			// 
			// sourceDataGridSelectAllMenuItem
			// 
			this.sourceDataGridSelectAllMenuItem.Name = "sourceDataGridSelectAllMenuItem";
			resources.ApplyResources(this.sourceDataGridSelectAllMenuItem, "sourceDataGridSelectAllMenuItem");
			this.sourceDataGridSelectAllMenuItem.Click += new System.EventHandler(this.sourceDataGridSelectAllMenuItem_Click);
			// 
			// sourceDataGridExportMenuItem
			// 
			this.sourceDataGridExportMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_export;
			this.sourceDataGridExportMenuItem.Name = "sourceDataGridExportMenuItem";
			resources.ApplyResources(this.sourceDataGridExportMenuItem, "sourceDataGridExportMenuItem");
			this.sourceDataGridExportMenuItem.Click += new System.EventHandler(this.sourceDataGridExportMenuItem_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// sourceDataGridSaveAttachmentsMenuItem
			// 
			this.sourceDataGridSaveAttachmentsMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.IMG_PAPERCLIP;
			this.sourceDataGridSaveAttachmentsMenuItem.Name = "sourceDataGridSaveAttachmentsMenuItem";
			resources.ApplyResources(this.sourceDataGridSaveAttachmentsMenuItem, "sourceDataGridSaveAttachmentsMenuItem");
			this.sourceDataGridSaveAttachmentsMenuItem.Click += new System.EventHandler(this.sourceDataGridSaveAttachmentsMenuItem_Click);
			// 
			// sourceDataGridPreviousVersionsMenuItem
			// 
			this.sourceDataGridPreviousVersionsMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_previous;
			this.sourceDataGridPreviousVersionsMenuItem.Name = "sourceDataGridPreviousVersionsMenuItem";
			resources.ApplyResources(this.sourceDataGridPreviousVersionsMenuItem, "sourceDataGridPreviousVersionsMenuItem");
			this.sourceDataGridPreviousVersionsMenuItem.Click += new System.EventHandler(this.sourceDataGridPreviousVersionsMenuItem_Click);
			// 
			// tmrCloser
			// 
			this.tmrCloser.Tick += new System.EventHandler(this.tmrCloser_Tick);
			// 
			// SharePointSearchForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStripContainer1);
			this.HelpButton = true;
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "SharePointSearchForm";
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SharePointSearchForm_HelpButtonClicked);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SharePointSearchForm_FormClosing);
			this.Load += new System.EventHandler(this.SharePointSearchForm_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SharePointSearchForm_HelpRequested);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.controlsPanel.ResumeLayout(false);
			this.controlsPanel.PerformLayout();
			this.dgResultsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgResults)).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.mySourceDataGridContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}

    #endregion
}
