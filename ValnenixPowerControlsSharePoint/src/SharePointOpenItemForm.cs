/*
 * Shows one SharePoint item in a window: a title with the item's title or leaf name and UI
 * version, a label with the store index and display path, an HTML metadata report in a web browser
 * control, and menus for attachments, the item's file stream and previous versions. The
 * constructor only stores its arguments and builds the controls. The Load handler fills everything
 * in a fixed order: report, title, label, attachment menu, then menu enabling. The item is checked
 * once in the constructor to be an ISharePointItem, and every later member casts it again. Opening
 * previous versions goes through a delegate the caller assigns after construction.
 */
using Valnenix.Branding.PCSPBrandConfig;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint.Html;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Valnenix.PowerControls.SharePoint
{
    public class SharePointOpenItemForm : Form
    {
        #region Declarations

        /// <summary>
        /// Set only by the constructor, which rejects null and anything that is not an
        /// ISharePointItem.
        /// </summary>
        private IPowerControlsObject item;
        /// <summary>
        /// Cache for GetTitleOrLeafName: null means not yet looked up, and an empty string means
        /// looked up with no result.
        /// </summary>
        private string titleOrLeafName = null;
        /// <summary>
        /// Passed as argument {0} of labelFormatString and on to the previous-versions delegate.
        /// </summary>
        private int storeIndex;
        
        /// <summary>
        /// The form never draws with this list itself; it only hands it to the previous-versions
        /// delegate.
        /// </summary>
        private ImageList dataGridViewImageList;

        /// <summary>
        /// When false, Load hides the whole Tools menu and the previous-versions click handler does
        /// nothing.
        /// </summary>
        private bool enablePreviousVersions;
        /// <summary>
        /// This form always passes null for the columns argument.
        /// </summary>
        public delegate void ShowPreviousVersionsFormDelegate(SharePointItem item, int storeIndex, ListProviderColumns columns, ImageList dataGridViewImageList);
        /// <summary>
        /// Assigned through ShowPreviousVersionsForm; while it is null, clicking Previous Versions
        /// does nothing.
        /// </summary>
        private ShowPreviousVersionsFormDelegate showPreviousVersionFormDelegate;

        /// <summary>
        /// Used by SetLabelText with {0} as the store index and {1} as the combined display path
        /// and name.
        /// </summary>
        private string labelFormatString = string.Empty;

        /// <summary>
        /// Used by ShowHelp and passed to the save-attachments dialog.
        /// </summary>
        private IHelpProvider helpProvider;

        #endregion

        #region SharePointOpenItemForm

        #region public SharePointOpenItemForm (IPowerControlsObject item, int storeIndex, ImageList dataGridViewImageList, bool enablePreviousVersions, string labelFormatString, IHelpProvider helpProvider)
        /// <summary>
        /// Throws ArgumentNullException for a null item and ArgumentException for an item that is
        /// not an ISharePointItem, before any field is set. Controls are built last, and all data
        /// loading waits for the Load event.
        /// </summary>
        public SharePointOpenItemForm (IPowerControlsObject item, int storeIndex, ImageList dataGridViewImageList, bool enablePreviousVersions, string labelFormatString, IHelpProvider helpProvider)
        {
            if (item == null)  { throw new ArgumentNullException("item"); }
            if (!(item is ISharePointItem)) { throw new ArgumentException("item must be a ISharePointItem"); }

            this.storeIndex = storeIndex;
            this.helpProvider = helpProvider;
            this.item = item;
            this.dataGridViewImageList = dataGridViewImageList;
            this.enablePreviousVersions = enablePreviousVersions;
            this.labelFormatString = labelFormatString;
            InitializeComponent();
        }
        #endregion

        #endregion

        #region Overrides

        #region protected override void OnKeyDown(KeyEventArgs e)
        /// <summary>
        /// KeyPreview is set in InitializeComponent, so Escape closes the form even when a child
        /// control has focus; keys pressed inside the web browser go through
        /// webBrowser_PreviewKeyDown instead.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
            base.OnKeyDown(e);
        }
        #endregion

        #endregion

        #region Private Functionality
        #region protected void ShowHelp()
        protected void ShowHelp()
        {
            // The help topic is chosen by the integer value of the enum member.
            helpProvider.ShowHelpTopic((int)SharePointHelpTag.OpenItemForm);
        }
        #endregion

        #region private void SetTitleText()
        private void SetTitleText()
        {
            const string method = "SharePointOpenItemForm.SetTitleText";
            Logger.MethodStart(method);

            // The expanded resource string gets {0} as the title or leaf name and {1} as the UI
            // version, which may be empty or null and then formats as nothing.
            this.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_OPEN_ITEM_TITLE), GetTitleOrLeafName(), GetUIVersion());

            Logger.MethodEnd(method);
        }
        #endregion

        #region private void SetLabelText()
        private void SetLabelText()
        {
            const string method = "SharePointOpenItemForm.SetLabelText";
            Logger.MethodStart(method);

            ISharePointItem spItem = item as ISharePointItem;
            if (spItem != null)
            {
                string titleOrLeafName = GetTitleOrLeafName();
                string displayPath = spItem.DisplayPath;
                // The label has UseMnemonic off, so ampersands in the path are shown literally and
                // need no escaping here.
                this.itemNameLabel.Text = string.Format(this.labelFormatString, this.storeIndex, PowerControlsStaticFunctions.CombineSharePointPath(displayPath, titleOrLeafName));
            }

            Logger.MethodEnd(method);
        }
        #endregion

        #region private string GetTitleOrLeafName()
        private string GetTitleOrLeafName()
        {
            const string method = "SharePointOpenItemForm.GetTitleOrLeafName";
            Logger.MethodStart(method);

            // The lookup runs only on the first call; SetTitleText and SetLabelText both call this
            // during Load.
            if (titleOrLeafName == null)
            {
                // The field becomes empty before the lookup, so if the lookup throws, later calls
                // return the empty string without trying again.
                titleOrLeafName = string.Empty;
                ISharePointItem spItem = item as ISharePointItem;
                if (spItem != null)
                {
                    titleOrLeafName = PowerControlsStaticFunctions.GetItemTitleOrLeafName(spItem);
                }
            }

            Logger.MethodEnd(method);
            return titleOrLeafName;
        }
        #endregion

        #region private string GetUIVersion()
        private string GetUIVersion()
        {
            // Returns empty when the field is absent. Because of the "as string" cast, it returns
            // null when the stored value is not a string (for example a number).
            string uiVersion = string.Empty;
            ISharePointItem spItem = item as ISharePointItem;
            object uiFieldValue;
            if (spItem != null && spItem.GetFieldValueFromItemData(
                                StringExpander.ExpandTokenisedString(Resources.STR_SHAREPOINT_COLUMN_UIVERSION_STRING), out uiFieldValue))
            {
                uiVersion = uiFieldValue as string;
            }
            return uiVersion;
        }
        #endregion

        #region private void LoadPropertyGrid()
        private void LoadPropertyGrid()
        {
            const string method = "SharePointOpenItemForm.LoadPropertyGrid";
            Logger.MethodStart(method);
            
            try
            {						
                ISharePointItem spItem = item as ISharePointItem;
                if (spItem != null)
                {
                    // The metadata table, the sorting view and the sorted copy are all disposed
                    // when the report HTML has been produced.
                    using (DataTable itemData = spItem.GetMetadataForItem(PowerControlsStaticFunctions.GetDisplayNameMapping()))
                    {
                        using (DataView dv = new DataView(itemData))
                        {
                            // The table must have a "displayName" column; DataView throws when the
                            // sort names a column that is not there.
                            dv.Sort = "displayName ASC";
                            // ToTable copies the rows in the view's sort order, which gives the
                            // report its alphabetical order by display name.
                            using(DataTable sortedItemData = dv.ToTable())
                            {
                                // The report gets the expanded application name, the form's Text
                                // at the moment of the call, and the sorted rows. Its HTML is
                                // assigned straight to the browser, which has navigation disabled.
                                OpenItemReport report = new OpenItemReport(
                                   StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_APPLICATION_NAME), this.Text,
                                    sortedItemData);
                                this.webBrowser.DocumentText = report.ToHtml();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and rethrown, so a failure here propagates out of the Load
                // handler and the steps after it do not run.
                Logger.Write(string.Format("{0}: Error: {1}", method, e.Message), TraceLevel.Error);
                throw;
            }
            finally
            {
                Logger.MethodEnd(method);
            }
        }
        #endregion

        #region private void LoadAttachments()
        private void LoadAttachments()
        {
            const string method = "SharePointOpenItemForm.LoadAttachments";
            Logger.MethodStart(method);

            try
            {
                ISharePointItem spItem = item as ISharePointItem;
                if (spItem != null)
                {
                    // Attachment menu items are inserted from index 0 up, ahead of the designer's
                    // separator and Save item. With two attachments the order becomes attachment,
                    // attachment, separator, Save.
                    if (spItem.HasAttachment)
                    {
                        string[] attachmentNames = spItem.GetAttachmentNames();
                        int index = 0;
                        foreach (string attachmentName in attachmentNames)
                        {
                            // The menu text is the ampersand-escaped name; Attachment_Click
                            // reverses the escaping to recover the real name.
                            ToolStripMenuItem menuItem = new ToolStripMenuItem(this.GetAttachmentNameForDisplaying(attachmentName));
                            menuItem.Click += new EventHandler(this.Attachment_Click);
                            this.attachmentsToolStripMenuItem.DropDownItems.Insert(index++, menuItem);
                        }

                        // An item that reports attachments but returns an empty array still gets a
                        // disabled menu.
                        this.attachmentsToolStripMenuItem.Enabled = attachmentNames.Length != 0;
                    }
                    else
                    {
                        this.attachmentsToolStripMenuItem.Enabled = false;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write(string.Format("{0}: Error: {1}", method, e.Message), TraceLevel.Error);
                throw;
            }
            finally
            {
                Logger.MethodEnd(method);
            }
        }
        #endregion

        #region private string GetAttachmentNameForDisplaying(string attachmentName)
        private string GetAttachmentNameForDisplaying(string attachmentName)
        {
            // Doubles each ampersand so the menu shows it literally rather than as a mnemonic:
            // "R&D.doc" becomes "R&&D.doc". Null, empty and whitespace-only names come back
            // unchanged.
            if (!string.IsNullOrWhiteSpace(attachmentName))
            {
                return attachmentName.Replace("&", "&&");
            }
            else
            {
                return attachmentName;
            }
        }
        #endregion

        #region private string GetAttachmentNameForOpening(string attachmentName)
        private string GetAttachmentNameForOpening(string attachmentName)
        {
            // Reverses GetAttachmentNameForDisplaying: "R&&D.doc" becomes "R&D.doc", and an
            // original "a&&b" shown as "a&&&&b" returns to "a&&b".
            if (!string.IsNullOrWhiteSpace(attachmentName))
            {
                return attachmentName.Replace("&&", "&");
            }
            else
            {
                return attachmentName;
            }
        }
        #endregion

        #region private void DisplayAttachment(ISharePointItem spi, string attachment)
        /// <summary>
        /// Every failure is reported in a message box and logged here, not rethrown, unlike the
        /// loaders called from Load.
        /// </summary>
        private void DisplayAttachment(ISharePointItem spi, string attachment)
        {
            const string method = "SharePointOpenItemForm.DisplayAttachment";
            Logger.MethodStart(method);           
            
            // Starts as "" so the IO error message can still be formatted if the path lookup
            // itself throws.
            string fullPath = "";
            try
            {
				fullPath = PowerControlsStaticFunctions.GetFullPathForOpenItem(attachment);
                // An empty path leads to no save and no open, and no message is shown.
                if(fullPath.Length > 0)
                {
                    // The attachment is written to the local path first, and only then is that
                    // file opened with the shell.
                    spi.SaveAttachment(attachment, fullPath);
                    PowerControlsStaticFunctions.ShellExecuteFile(fullPath);
                }
            }
            catch(ERBSIOError erbsioe)
            {

                MessageBox.Show(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_MISSING_FILESTREAM_FILE), 
                                                 new object[] { }),
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The log keeps the blob stream identifier and error code; the user sees only the
                // general missing-file text.
                Logger.Write(string.Format("An error occurred opening the file: '{0}', '{1}'", 
                                                            erbsioe.BlobStreamIdentifier, erbsioe.Error), TraceLevel.Error);
            }
            catch(ERBSException rbse)
            {
                Logger.Write(string.Format("RBS initialisation error. {0}", rbse.RBSDiagnosticsMessage));
                MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_RBS_INITIALISATIONFAILURE), 
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (IOException ioe)
            {
                // The message includes the local path, which is still "" if the failure came
                // before a path was obtained.
                MessageBox.Show(string.Format(StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_IO_ERROR), fullPath), 
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);                
                Logger.Write(string.Format("An error occurred opening the file: {0}", ioe.Message), TraceLevel.Error);
            }
            catch (Exception e)
            {
                MessageBox.Show(StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_GENERAL_ERROR), 
                    StringExpander.ExpandTokenisedString(Resources.STR_OPEN_FILE_ERROR_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Write(string.Format("An error occurred opening the file: {0}", e.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd(method);
            }
        }
        #endregion
        
        #region private void OpenFileStream(ISharePointItem spi)
        private void OpenFileStream(ISharePointItem spi)
        {
            const string method = "SharePointOpenItemForm.OpenFileStream";
            Logger.MethodStart(method);

			// All the work, and any error handling, happens in the shared static helper.
			PowerControlsStaticFunctions.OpenItemFileStream(spi);

            Logger.MethodEnd(method);
        }
        #endregion
        #endregion

        #region Event handling

        #region public IPowerControlsObject Item
        /// <summary>
        /// Read-only access to the item given to the constructor.
        /// </summary>
        public IPowerControlsObject Item
        {
            get
            {
                return item;
            }
        }
        #endregion

        #region public ShowPreviousVersionsFormDelegate ShowPreviousVersionsForm
        public ShowPreviousVersionsFormDelegate ShowPreviousVersionsForm
        {
            get { return showPreviousVersionFormDelegate; }
            set { showPreviousVersionFormDelegate = value; }
        }   
        #endregion

        #region private void SharePointOpenItemForm_Load(object sender, EventArgs e)
        /// <summary>
        /// The order matters: the report is built before the title is set and reads this.Text.
        /// Attachments are added after the label is set. Menu enabling comes last.
        /// </summary>
        private void SharePointOpenItemForm_Load(object sender, EventArgs e)
        {            
            LoadPropertyGrid();
            SetTitleText();
            SetLabelText();
            LoadAttachments();
            
            if (item != null && item is ISharePointItem)
            {
                try
                {
                    // Reading HasStream can throw; in that case the error is logged and the menu
                    // item is disabled rather than failing the load.
                    this.openFileStreamToolStripMenuItem.Enabled = ((ISharePointItem)item).HasStream;                   
                }
                catch(Exception ex)
                {
                    Logger.Write(string.Format("SharePointOpenItemForm_Load: {0}", ex.Message), TraceLevel.Error);
                    this.openFileStreamToolStripMenuItem.Enabled = false;        
                }
                
            }
            else
            {
                this.openFileStreamToolStripMenuItem.Enabled = false;
            }

            if (this.enablePreviousVersions)
            {     
                if (item != null && item is ISharePointItem)
                {
                // The shared helper decides per item whether previous versions are offered.
                this.previousVersionsToolStripMenuItem.Enabled = PowerControlsStaticFunctions.AllowPreviousVersions(item as ISharePointItem);
            }
            else
                {
                    this.previousVersionsToolStripMenuItem.Enabled = false;
                }
            }
            else
            {
                // When previous versions are turned off, the Tools menu is both hidden and
                // disabled, since Previous Versions is its only entry.
                this.toolsToolStripMenuItem.Visible = false;
                this.toolsToolStripMenuItem.Enabled = false;
                this.previousVersionsToolStripMenuItem.Visible = false;
                this.previousVersionsToolStripMenuItem.Enabled = false;
            }                               
        }
        #endregion

        #region private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {         
            Close();   
        }
        #endregion

        #region private void Attachment_Click(object sender, EventArgs e)
        private void Attachment_Click(object sender, EventArgs e)
        {
            // The sender is the menu item built in LoadAttachments, whose text holds the escaped
            // attachment name.
            ToolStripMenuItem clickedMenuItem = sender as ToolStripMenuItem;
            if (clickedMenuItem != null)
            {
                ISharePointItem spi = item as ISharePointItem;
                if (spi != null)
                {
                    this.DisplayAttachment(spi, this.GetAttachmentNameForOpening(clickedMenuItem.Text));
                }
            }
        }
        #endregion

        #region private void saveAttachmentsToolStripMenuItem_Click(object sender, EventArgs e)
        private void saveAttachmentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog gets the item and help provider. Attachments are saved only when it
            // returns OK, using its selected attachments and folder.
            SharePointSaveAttachmentsDialog dlg = new SharePointSaveAttachmentsDialog(
                                                            item, helpProvider);
            if(DialogResult.OK == dlg.ShowDialog(this))
            {
                PowerControlsStaticFunctions.SaveAttachments(item,
                                       dlg.SelectedAttachments, dlg.SaveAttachmentsPath, new LicenseProvider());                
            }
        }
        #endregion

        #region private void SharePointOpenItemForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        private void SharePointOpenItemForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowHelp();
        }
        #endregion

        #region private void webBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        /// <summary>
        /// Escape and Alt+F4 inside the browser do not call Close directly; they enable the 1 ms
        /// timer so the close happens on its tick, after this handler returns.
        /// </summary>
        private void webBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.closeFormTimer.Enabled = true;
            }

            // Alt F4: Close the form
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                this.closeFormTimer.Enabled = true;
            }

            // F1: Open Item Form Help
            else if (e.KeyCode == Keys.F1 && !e.Alt)
            {
                // Plain F1 shows help; Alt+F1 is ignored.
                this.ShowHelp();
            }
        }
        #endregion
        
        #region private void closeFormTimer_Tick(object sender, EventArgs e)
        private void closeFormTimer_Tick(object sender, EventArgs e)
        {
            // Only the browser key handler enables this timer.
            Close();            
        }
        #endregion

        #region private void openFileStreamToolStripMenuItem_Click(object sender, EventArgs e)
        private void openFileStreamToolStripMenuItem_Click(object sender, EventArgs e)
        {         
            ISharePointItem spi = item as ISharePointItem;
            if (spi != null)
            {
                this.OpenFileStream(spi);
            }
        }
        #endregion

        #region private void previousVersionsToolStripMenuItem_Click(object sender, EventArgs e)
        /// <summary>
        /// The enable flag is checked again here. The item must be the concrete SharePointItem
        /// class; any other ISharePointItem implementation does nothing.
        /// </summary>
        private void previousVersionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.enablePreviousVersions && showPreviousVersionFormDelegate != null)
            {
                SharePointItem spi = item as SharePointItem;
                if (spi != null)
                {
                    showPreviousVersionFormDelegate(spi, storeIndex, null, dataGridViewImageList);
                }
            }
        }
        #endregion

        #endregion

        #region InitialiseComponent

        #region protected override void Dispose( bool disposing )
        /// <summary>
        /// Disposing components also disposes closeFormTimer, which was created in that container.
        /// </summary>
        protected override void Dispose( bool disposing )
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

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Owns closeFormTimer so the timer is disposed together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem attachmentsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem saveAttachmentsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem closeToolStripMenuItem;
        private Label itemNameLabel;
        private WebBrowser webBrowser;
        private Timer closeFormTimer;
        private ToolStripMenuItem openFileStreamToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem previousVersionsToolStripMenuItem;

        /// <summary>
        /// The menu is built as File (Attachments with a separator and Save, Open File Stream,
        /// separator, Close) and Tools (Previous Versions). Text and layout come from resources.
        /// The browser has navigation, drag-drop, its context menu and its shortcuts disabled, and
        /// script errors suppressed. Load and HelpRequested are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointOpenItemForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.attachmentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveAttachmentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileStreamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousVersionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.itemNameLabel = new System.Windows.Forms.Label();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.closeFormTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();          
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.attachmentsToolStripMenuItem,
            this.openFileStreamToolStripMenuItem,
            this.toolStripSeparator1,
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // attachmentsToolStripMenuItem
            // 
            this.attachmentsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator2,
            this.saveAttachmentsToolStripMenuItem});
            this.attachmentsToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.IMG_PAPERCLIP;
            this.attachmentsToolStripMenuItem.Name = "attachmentsToolStripMenuItem";
            resources.ApplyResources(this.attachmentsToolStripMenuItem, "attachmentsToolStripMenuItem");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // saveAttachmentsToolStripMenuItem
            // 
            this.saveAttachmentsToolStripMenuItem.Name = "saveAttachmentsToolStripMenuItem";
            resources.ApplyResources(this.saveAttachmentsToolStripMenuItem, "saveAttachmentsToolStripMenuItem");
            this.saveAttachmentsToolStripMenuItem.Click += new System.EventHandler(this.saveAttachmentsToolStripMenuItem_Click);
            // 
            // openFileStreamToolStripMenuItem
            // 
            this.openFileStreamToolStripMenuItem.Name = "openFileStreamToolStripMenuItem";
            resources.ApplyResources(this.openFileStreamToolStripMenuItem, "openFileStreamToolStripMenuItem");
            this.openFileStreamToolStripMenuItem.Click += new System.EventHandler(this.openFileStreamToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.previousVersionsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            // 
            // previousVersionsToolStripMenuItem
            // 
            this.previousVersionsToolStripMenuItem.Image = global::Valnenix.PowerControls.SharePoint.Properties.Resources.but_previous;
            this.previousVersionsToolStripMenuItem.Name = "previousVersionsToolStripMenuItem";
            resources.ApplyResources(this.previousVersionsToolStripMenuItem, "previousVersionsToolStripMenuItem");
            this.previousVersionsToolStripMenuItem.Click += new System.EventHandler(this.previousVersionsToolStripMenuItem_Click);
            // 
            // itemNameLabel
            // 
            resources.ApplyResources(this.itemNameLabel, "itemNameLabel");
            this.itemNameLabel.AutoEllipsis = true;
            this.itemNameLabel.Name = "itemNameLabel";
            this.itemNameLabel.UseMnemonic = false;
            // 
            // webBrowser
            // 
            this.webBrowser.AllowNavigation = false;
            this.webBrowser.AllowWebBrowserDrop = false;
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            this.webBrowser.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webBrowser_PreviewKeyDown);
            // 
            // closeFormTimer
            // 
            this.closeFormTimer.Interval = 1;
            this.closeFormTimer.Tick += new System.EventHandler(this.closeFormTimer_Tick);
            // 
            // SharePointOpenItemForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.itemNameLabel);
            this.Controls.Add(this.menuStrip1);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "SharePointOpenItemForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;

            this.Load += new System.EventHandler(this.SharePointOpenItemForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SharePointOpenItemForm_HelpRequested);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
}
