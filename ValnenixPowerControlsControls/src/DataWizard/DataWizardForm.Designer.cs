using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Controls.DataWizard
{
    public class DataWizardForm : WizardBaseForm
    {
        #region Members

        protected string tempPath = String.Empty;
        protected DbConnectionStringBuilder sourceConnectionString;
        protected DbConnectionStringBuilder targetConnectionString;
        protected WizardPath path = WizardPath.AllPages;
        protected List<string> sourceFiles = new List<string>();
        private IContainer components;

        #endregion

        #region Constructors

        public DataWizardForm()
        {
        }

        public DataWizardForm(WizardPath path)
        {
            InitializeComponent();
            Size = GetComponentSizeForCurrentDPI(this, 96, 96);
            base.Path = path;
            this.path = path;
        }

        #endregion

        #region Methods

        public void SetInitialSourceFiles(IEnumerable<string> files)
        {
            sourceFiles.AddRange(files);
            sourceFiles.TrimExcess();
        }

        /// <summary>
        /// Sets the temp path for where to store converted files
        /// </summary>
        public void SetTempPath(string tempPath)
        {
            this.tempPath = tempPath;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the Wizard Path the DataWizardForm was initialized
        /// with (AllPages, SourceOnly, or TargetOnly)
        /// </summary>
        public WizardPath Path
        {
            get { return path; }
        }

        /// <summary>
        /// Gets or sets the source connection
        /// </summary>
        public DbConnectionStringBuilder SourceConnection
        {
            get { return sourceConnectionString; }
            set { sourceConnectionString = value; }
        }

        /// <summary>
        /// Gets or sets the target connection
        /// </summary>
        public DbConnectionStringBuilder TargetConnection
        {
            get { return targetConnectionString; }
            set { targetConnectionString = value; }
        }

        /// <summary>
        /// Returns the initial source file(s) to load
        /// </summary>
        public ReadOnlyCollection<string> InitialSourceFiles
        {
            get { return sourceFiles.AsReadOnly(); }
        }

        public string TempPath
        {
            get { return tempPath; }
        }


        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataWizardForm));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.Name = "DataWizardForm";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
