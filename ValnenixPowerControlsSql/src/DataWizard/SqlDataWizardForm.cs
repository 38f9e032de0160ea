/*
 * Hosts a SQL data wizard on the base wizard form, with a source page and a target page, and picks
 * its start and finish pages from the wizard path. A Cancel click or form close made while the
 * target page is showing goes to that page's server connection check. On any other page, Cancel
 * ends the dialog. The cursor is an arrow over the Cancel button and turns back to a wait cursor
 * on leaving it while a check still runs. SetSourceType passes an initial source choice on to the
 * source page.
 */
namespace Valnenix.PowerControls.Sql.DataWizard
{
   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;
   using Valnenix.Help.HelpProvider;
   using Valnenix.PowerControls.Controls.DataWizard;
   using Valnenix.PowerControls.Sql.Enumerations;


   /// <summary>
   /// Summary description for SqlDataWizardForm.
   /// </summary>
   public class SqlDataWizardForm : DataWizardForm
   {
      private OpenSourcePage openSqlSourcePage;


      private OpenTargetPage openSqlTargetPage;

      /// <summary>
      /// The target page's authentication choices, in the order of its combo items.
      /// </summary>
      public enum AUTHENTICATION_TYPE
      {
         AUTHTYPE_SYSTEM = 0,
         AUTHTYPE_SQL = 1
      }


      /// <summary>
      /// Required designer variable.
      /// </summary>
      private IContainer components = null;


      /// <summary>
      /// Constructor
      /// </summary>
      public SqlDataWizardForm(WizardPath path, IHelpProvider helpProvider, string cmdLineTempPath = null) : base(path)
      {
         // Runs first so the designer code wires the cursor and FormClosing handlers before the
         // pages are added.
         InitializeComponent();

         OnCancelClicked += SqlDataWizardForm_OnCancelClicked;

         openSqlSourcePage = new OpenSourcePage(helpProvider, cmdLineTempPath);
         openSqlTargetPage = new OpenTargetPage(helpProvider);

         Size = GetComponentSizeForCurrentDPI(this, 96d, 96d);

         // Pages are keyed by their SqlWizardPages values, and StartupPage, FinishPage and CurPage
         // are compared against these same keys.
         AddPage((int)SqlWizardPages.OpenSourcePage, openSqlSourcePage);
         AddPage((int)SqlWizardPages.OpenTargetPage, openSqlTargetPage);

         // ImportDatabase runs from the source page to the target page. OpenDatabase and Upgrade
         // show only the source page, and OpenServer only the target page. Any other path sets
         // neither page here.
         switch (path)
         {
            case WizardPath.ImportDatabase:
               StartupPage = (int)SqlWizardPages.OpenSourcePage;
               FinishPage = (int)SqlWizardPages.OpenTargetPage;
               break;
            case WizardPath.OpenDatabase:
            case WizardPath.Upgrade:
               StartupPage = FinishPage = (int)SqlWizardPages.OpenSourcePage;
               break;
            case WizardPath.OpenServer:
               StartupPage = FinishPage = (int)SqlWizardPages.OpenTargetPage;
               break;
         }
      }


      private void SqlDataWizardForm_OnCancelClicked(object sender, EventArgs e)
      {
         // On the target page, Cancel stops the pending server check and leaves DialogResult
         // unset, so the dialog stays open.
         if (CurPage == (int)SqlWizardPages.OpenTargetPage)
         {
            openSqlTargetPage.CancelServerConnectionValidation();
         }
         else
         {
            DialogResult = DialogResult.Cancel;
         }
      }


      private void SqlDataWizardForm_OnCursorOverCancel(object sender, EventArgs e)
      {
         Cursor = Cursors.Arrow;
      }


      private void SqlDataWizardForm_OnCursorLeaveCancel(object sender, EventArgs e)
      {
         // The wait cursor is restored only while a check is still running and is not already
         // being cancelled.
         if (CurPage == (int)SqlWizardPages.OpenTargetPage && openSqlTargetPage.IsServerValidationInProgressAndNotCancelling)
         {
            Cursor = Cursors.WaitCursor;
         }
      }


      private void SqlDataWizardForm_FormClosing(object sender, FormClosingEventArgs e)
      {
         // The running check is cancelled before the form closes. e.Cancel is left unchanged, so
         // the close still goes ahead.
         if (CurPage == (int)SqlWizardPages.OpenTargetPage && openSqlTargetPage.IsServerValidationInProgressAndNotCancelling)
         {
            openSqlTargetPage.CancelServerConnectionValidation();
         }
      }


      /// <summary>
      /// Sets the SourceType radio button on the OpenSourcePage
      /// </summary>
      public void SetSourceType(SourceType type)
      {
         openSqlSourcePage.SetInitialSourceType(type);
      }


      #region Dispose()

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #endregion


      #region Windows Form Designer generated code


      private void InitializeComponent()
      {
         this.SuspendLayout();
         //
         // SqlDataWizardForm
         //
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(582, 409);
         this.HelpButton = false;
         this.Name = "SqlDataWizardForm";
         this.OnCursorOverCancel += new System.EventHandler(this.SqlDataWizardForm_OnCursorOverCancel);
         this.OnCursorLeaveCancel += new System.EventHandler(this.SqlDataWizardForm_OnCursorLeaveCancel);
         this.FormClosing += new FormClosingEventHandler(this.SqlDataWizardForm_FormClosing);

         this.ResumeLayout(false);
      }

      #endregion
   }
}
