/*
 * Shows one wizard page at a time inside the dialogs panel and routes the Back, Next, Skip, Cancel
 * and Help actions to the current page's callbacks. Pages are registered with AddPage, which sizes
 * them to the panel and links them back to the form; Load then shows StartupPage. Each navigation
 * asks the current page for a target: 0 means the neighbouring page, an index from 1 to NumPages-1
 * jumps there, and any other value keeps the current page. Next on the last page or on FinishPage
 * sets DialogResult to OK, and closing passes the final result to every page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Controls.DataWizard
{
    public partial class WizardBaseForm : Form
    {
        #region Data Members

        private List<WizardPageBase> wizardPages = new List<WizardPageBase>();
        /// <summary>
        /// -1 means no page has been shown yet; changes go through the CurPage setter so the page
        /// visibility follows.
        /// </summary>
        private int curPage = -1;
        /// <summary>
        /// Needs a valid page index before Load; the default -1 leaves every page hidden and the
        /// buttons unchanged.
        /// </summary>
        private int startupPage = -1;
        /// <summary>
        /// -1 leaves only the last page labelled Finish.
        /// </summary>
        private int finishPage = -1;
        /// <summary>
        /// Counts pages in wizardPages; AddPage increments it only after Insert succeeds.
        /// </summary>
        private int numPages = 0;
        /// <summary>
        /// Next and Skip copy the page's DataHasChanged here, while Back clears it.
        /// </summary>
        private bool myPreviousPageChangedItsData = false;
        /// <summary>
        /// Makes the focus move to the current page happen only on the first activation, not on
        /// every return to the form.
        /// </summary>
        private bool myFirstLoadFocusFix = false;
        private WizardPath path;

        #endregion

        #region Properties

        public Button NextButton
        {
            get { return nextButton;}
        }

        public Button BackButton
        {
            get { return backButton;  }
        }

        public Button SkipButton
        {
            get { return skipButton; }
        }

		public Button CancelButtion
		{
			get { return cancelButton; }
		}

		public CheckBox OnStartupCheckbox
		{
			get { return showOnStartupCheckBox; }
		}

		/// <summary>
		/// The state of the "show this wizard on startup" box.
		/// </summary>
		public bool ShowOnStartupChecked
		{
			get { return showOnStartupCheckBox.Checked; }
			set { showOnStartupCheckBox.Checked = value; }
		}

		/// <summary>
		/// Raised when Cancel is pressed. Without a handler Cancel closes the wizard; a handler
		/// decides itself whether to close it (by setting DialogResult).
		/// </summary>
		public event EventHandler OnCancelClicked;

		/// <summary>
		/// Raised when the pointer moves onto the Cancel button.
		/// </summary>
		public event EventHandler OnCursorOverCancel;

		/// <summary>
		/// Raised when the pointer leaves the Cancel button.
		/// </summary>
		public event EventHandler OnCursorLeaveCancel;

		public int StartupPage
        {
            get { return startupPage; }
            set { startupPage = value; }
        }

        public int FinishPage
        {
            get { return finishPage; }
            set { finishPage = value;}
        }

        public int CurPage
        {
            get { return curPage; }
            set 
            { 
                curPage = value;
                SetCurrentPage(curPage);
            }
        }

        public int NumPages
        {
            get { return numPages; }
        }

        public bool PreviousPageChangedItsData
        {
            get { return myPreviousPageChangedItsData; }
        }

        public WizardPath Path
        {
            get { return path;}
            set { path = value;}
        }

        #endregion

        #region Constructor

        public WizardBaseForm() : base()
        {
            InitializeComponent();
            
            // Esc presses cancelButton. Its click closes the wizard unless an OnCancelClicked
            // handler takes over.
            this.CancelButton = cancelButton;
            // The designer gives cancelButton DialogResult.Cancel; resetting it to None stops a
            // click from closing the form on its own, so cancelButton_Click decides.
            cancelButton.DialogResult = DialogResult.None;
            cancelButton.Click += cancelButton_Click;
            cancelButton.MouseEnter += (sender, e) => RaiseEvent(OnCursorOverCancel);
            cancelButton.MouseLeave += (sender, e) => RaiseEvent(OnCursorLeaveCancel);
            
        }

        #endregion

        #region Methods

        private void SetVisibilityAndAccessibilityOfStartupCheckbox()
        {
            // Only page index 0 on the AllPages path shows the checkbox, even if StartupPage is
            // another page.
            bool showStartUpCheckbox = (CurPage == 0) && (path == WizardPath.AllPages);

            showOnStartupCheckBox.Visible = showStartUpCheckbox;
            showOnStartupCheckBox.Enabled = showStartUpCheckbox;
        }

        /// <summary>
        /// Shows the requested page, hides all others and resets the buttons. With numPages 3: page
        /// 1 is shown with Next, page 2 with Finish. A page &gt;= numPages throws; a negative page
        /// passes the check but hides every page.
        /// </summary>
        private void SetCurrentPage(int page)
        {
            int iii;
            if (page < numPages)
            {
                for (iii = 0; iii < numPages; iii++)
                {
                    if (iii == page)
                    {   // Set Current Page
                        wizardPages[iii].Visible = true;
                        // Back is disabled only on StartupPage, not on index 0.
                        backButton.Enabled = (iii != startupPage) ? true : false;
                        skipButton.Enabled = true;
                        nextButton.Enabled = true;
	                    if (iii == (numPages - 1) || iii == finishPage)
	                    {	// Last Page
		                    nextButton.Text = "&Finish";
                        }
                        else
                        {
                            nextButton.Text = "&Next";
                        }
             
                         // Runs after the buttons are set, so changes the page makes to them in
                         // OnSetActive stay.
                         wizardPages[iii].OnSetActive();
                    }
                    else
                    {   // Hide page
                        wizardPages[iii].Visible = false;
                    }
                }
            }
            else
            {
				throw new InvalidOperationException("No wizard pages");
            }

        }

        private int GoBack()
        {
            int newPage = -1;
            // With no valid current page, newPage stays -1 and nothing moves.
            if (curPage < NumPages && curPage >= 0)
            {
                newPage = wizardPages[curPage].OnWizardBack();
                myPreviousPageChangedItsData = false;
            }
            // Page 0 cannot be a jump target, because 0 means the previous page. From curPage 3, a
            // result of 0 goes to 2 and a result of 1 goes to 1.
            if (newPage == 0)
            {
                if (curPage > 0)
                {
                    CurPage = curPage - 1;
                }
            } 
            else if (newPage > 0 && newPage < NumPages)
            {
                CurPage = newPage;
            }
            return curPage;
        }

        private int GoAhead()
        {
            int newPage = -1;
            if (curPage < numPages && curPage >= 0)
            {
                // Cleared before OnWizardNext so the page sees that it was not skipped.
                wizardPages[curPage].PageSkipped = false;
                newPage = wizardPages[curPage].OnWizardNext();
                myPreviousPageChangedItsData = wizardPages[curPage].DataHasChanged;

            }
            if (newPage == 0)
            {   // Next Page
                // Example: numPages 4, FinishPage 2, curPage 2 returning 0 sets DialogResult OK
                // instead of moving to page 3.
                if (curPage == FinishPage || curPage == numPages - 1)
                {
                    DialogResult = DialogResult.OK;
                }
                else if (curPage < numPages - 1)
                {
                    CurPage = curPage + 1;
                }
            }
            else if (newPage > 0 && newPage < numPages)
            {   // GoTo Page
                CurPage = newPage;
            }
            return curPage;
        }

        private int SkipPage()
        {
            int newPage = -1;
            if (curPage < numPages && curPage >= 0)
            {
                // Set before OnWizardSkip so the page can tell the skip apart from Next.
                wizardPages[curPage].PageSkipped = true;

                newPage = wizardPages[curPage].OnWizardSkip();
                myPreviousPageChangedItsData = wizardPages[curPage].DataHasChanged;
            }
            // Unlike GoAhead, a 0 on the last page keeps it and does not finish the wizard.
            if (newPage == 0)
            {   // Next Page
                if (curPage < numPages - 1)
                {
                    CurPage = curPage + 1;
                }
            }
            else if (newPage > 0 && newPage < numPages)
            {   // GoTo Page
                CurPage = newPage;
            }
            return curPage;
        }

        private void ShowHelp()
        {
            if (curPage < numPages && curPage >= 0)
            {
                wizardPages[curPage].OnHelp();
            }
        }

		/// <summary>
		/// Calculating a sizes of the control according to the current DPI
		/// </summary>
		/// <param name="control">Control</param>
		/// <param name="designDpiX">Horizontal DPI</param>
		/// <param name="designDpiY">Vertical DPI</param>
		/// <returns>Size of the control</returns>
		protected static Size GetComponentSizeForCurrentDPI(Control control, double designDpiX = 96, double designDpiY = 96)
		{
			var width = 0;
			var height = 0;

			using (var graphics = control.CreateGraphics())
			{
				// Scales by the screen DPI over the design DPI and rounds up: 100x50 at 144 DPI
				// against 96 gives 150x75.
				width = (int)Math.Ceiling(control.Width * (graphics.DpiX / designDpiX));
				height = (int)Math.Ceiling(control.Height * (graphics.DpiY / designDpiY));
			}

			return new Size(width, height);
		}

        public int AddPage(int index, WizardPageBase item)
        {
            int result = index;
            try
            {
                // An index below 0 or above the current count makes Insert throw; the catch
                // returns -1 and numPages is left unchanged.
                wizardPages.Insert(index, item);
                numPages++;
                item.WizardMain = this;
                // The page takes the panel's size at the moment it is added.
                item.Size = this.dialogsPanel.Size;
                this.dialogsPanel.Controls.Add(item);
            }
            catch
            {
                result = -1;
            }

            return result;
        }


        public void Done(DialogResult res)
        {
            // For a modally shown form, setting DialogResult closes it; this lets a page or an
            // OnCancelClicked handler end the wizard.
            DialogResult = res;
        }

	    #endregion

        #region Events

	    private void backButton_Click(object sender, EventArgs e)
	    {
	        GoBack();
            SetVisibilityAndAccessibilityOfStartupCheckbox();
	    }

	    private void nextButton_Click(object sender, EventArgs e)
	    {
            GoAhead();
            SetVisibilityAndAccessibilityOfStartupCheckbox();
        }

	    private void cancelButton_Click(object sender, EventArgs e)
	    {
	        // The handler is copied to a local before the null check. When a handler exists the
	        // form stays open until it sets DialogResult or calls Done.
	        EventHandler handler = OnCancelClicked;
	        if (handler != null)
	        {
	            handler(this, e);
	        }
	        else
	        {
	            DialogResult = DialogResult.Cancel;
	        }
	    }

	    private void RaiseEvent(EventHandler handler)
	    {
	        if (handler != null)
	        {
	            handler(this, EventArgs.Empty);
	        }
	    }

	    private void skipButton_Click(object sender, EventArgs e)
	    {
	        SkipPage();
            SetVisibilityAndAccessibilityOfStartupCheckbox();
    }
	 
        private void WizardBaseForm_Activated(object sender, EventArgs e)
        {
            if (!myFirstLoadFocusFix)
            {
                myFirstLoadFocusFix = true;
                // Focus goes to the page only if a page has already been made current.
                if (curPage >= 0 && curPage < numPages)
                    wizardPages[curPage].Focus();
            }
        }

        private void WizardBaseForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            ShowHelp();
            // Cancelling stops the form from entering its question-mark cursor mode, so the
            // title-bar button opens the page's help at once.
            e.Cancel = true;
        }


        private void WizardBaseForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Raised by F1; ShowHelp does nothing when there is no current page.
            ShowHelp();
        }


        private void WizardBaseForm_Load(object sender, EventArgs e)
        {
            // Goes through the CurPage setter, so it throws when StartupPage >= NumPages, for
            // example when no pages were added.
            CurPage = StartupPage;
            SetVisibilityAndAccessibilityOfStartupCheckbox();
        }

        private void WizardBaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every added page gets the final DialogResult, including pages that were never shown.
            foreach (WizardPageBase page in wizardPages)
            {
                page.OnWizardClosing(DialogResult);
            }
        }

        #endregion
    }
}
