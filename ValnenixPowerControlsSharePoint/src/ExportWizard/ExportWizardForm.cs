using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

using Valnenix.CLM.SharedTypes;
using Valnenix.Controls;
using Valnenix.Diagnostics;
using Valnenix.Help.HelpProvider;
using Valnenix.IO;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types.SharePoint.Enumerations;
using Valnenix.Config.ConfigLoader.Types;

using Valnenix.PowerControls.Types;
using System.Drawing;
using System.Windows.Forms;
using Valnenix.PowerControls.Controls.DataWizard;

namespace Valnenix.PowerControls.SharePoint.ExportWizard
{
	/// <summary>
	/// Manage the browse and export path selection pages in an export.  Optinally initialise
	/// with a browse path so that only the export path is shown.
	/// </summary>
	public class ExportWizardForm : WizardBaseForm
	{
		#region Fields

		/// <summary>
		/// Path denoting which pages are activated
		/// </summary>
		private ExportWizardPath path = ExportWizardPath.AllPages;

		/// <summary>
		/// Derived path to export to
		/// </summary>
		private string exportPath = string.Empty;

		/// <summary>
		/// Export option
		/// </summary>
		private SelectionPage selectionPage;

		/// <summary>
		/// Export destination page
		/// </summary>
		private DestinationPage destinationPage;

		/// <summary>
		/// Export options
		/// </summary>
		private ExportOptions exportOptions;

		/// <summary>
		/// Export history provider
		/// </summary>
		private IHistoryComboBoxProvider exportHistoryProvider;

		/// <summary>
		/// Tree node for the actual export root
		/// </summary>
		private ExportTreeNode rootTreeNode;

		/// <summary>
		/// Image list for the rootTreeNode tree
		/// </summary>
		private ImageList imageList;

		/// <summary>
		/// Flags for the root selection node
		/// </summary>
		private ExportFlags rootNodeExportFlags = ExportFlags.None;

		/// <summary>
		/// Selected objects from the browg page
		/// </summary>
		private List<IPowerControlsObject> selectedObjects = new List<IPowerControlsObject>();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Ctor

		/// <summary>
		/// Create the export wizard form.
		/// </summary>
		/// <param name="path">Path denoting which pages to show</param>
		/// <param name="options">Export options for the export page</param>
		/// <param name="exportHistoryProvider">Object to store and retrieve export history from</param>
		/// <param name="rootTreeNode">Tree node for the actual export root</param>
		/// <param name="imageList">Image list from which the tree uses to show icons</param>
		public ExportWizardForm(ExportWizardPath path, ExportOptions options, IHistoryComboBoxProvider exportHistoryProvider,
			ExportTreeNode rootTreeNode, ImageList imageList, IHelpProvider helpProvider)
		{
			// Create Form
			InitializeComponent();
			// The size is set after InitializeComponent so it overrides the size applied from
			// resources.
			this.Size = GetComponentSizeForCurrentDPI(this);
			
			// Parameters
			this.path = path;
			this.rootTreeNode = rootTreeNode;
			this.exportOptions = options;
			this.exportHistoryProvider = exportHistoryProvider;
			this.imageList = imageList;

			// Create options page
			selectionPage = new SelectionPage(helpProvider);

			// Create export destination page
			destinationPage = new DestinationPage(helpProvider);

			// Add pages
			AddPage((int)WizardPages.Select, selectionPage);
			// Page indexes come from WizardPages; StartupPage and FinishPage below must use the
			// same values.
			AddPage((int)WizardPages.Destination, destinationPage);

			// Determine first and last pages in the sequence based on the supplied path parameter
			switch (path)
			{
				// Show selection and destination pages
				case ExportWizardPath.AllPages:
					StartupPage = (int)WizardPages.Select;
					FinishPage = (int)WizardPages.Destination;
					break;

				// Show destination page only
				case ExportWizardPath.DestinationOnly:
					// Starting and finishing on the destination page skips selection, for callers
					// that already know the export root.
					StartupPage = (int)WizardPages.Destination;
					FinishPage = (int)WizardPages.Destination;
					break;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Get export wizard path
		/// </summary>
		public ExportWizardPath Path
		{
			get
			{
				return path;
			}
		}

		/// <summary>
		/// Get or set the selected folder
		/// </summary>
		public string ExportPath
		{
			get
			{
				return exportPath;
			}set
			{
				exportPath = value;
			}
		}

		/// <summary>
		/// Get export options
		/// </summary>
		public ExportOptions ExportOptions
		{
			get
			{
				return exportOptions;
			}
		}

		/// <summary>
		/// Get export flags from current options configuration
		/// </summary>
		public ExportFlags ExportFlags
		{
			get
			{
				// Root node flags are combined with the checked options; a flag set in either is
				// exported.
				return rootNodeExportFlags | this.ExportOptions.Flags;
			}
		}

		/// <summary>
		/// Get or set the flags for the root node to export
		/// </summary>
		public ExportFlags RootNodeExportFlags
		{
			get
			{
				return rootNodeExportFlags;
			}
			set
			{
				rootNodeExportFlags = value;
			}
		}

		/// <summary>
		/// Get history provider
		/// </summary>
		public IHistoryComboBoxProvider ExportHistoryProvider
		{
			get
			{
				return exportHistoryProvider;
			}
		}

		/// <summary>
		/// Get the root tree node for a shallow export
		/// </summary>
		public ExportTreeNode RootTreeNode
		{
			get
			{
				return rootTreeNode;
			}
		}

		/// <summary>
		/// Get the image list used for the root tree node (uses files and others for icons)
		/// </summary>
		public ImageList ImageList
		{
			get
			{
				return imageList;
			}
		}

		/// <summary>
		/// Get list of selected objects for export, or empty for all objects
		/// </summary>
		public ReadOnlyCollection<IPowerControlsObject> SelectedObjects
		{
			get
			{
				// Empty means every object is exported, per the summary; callers add items through
				// AddSelectedObject.
				return selectedObjects.AsReadOnly();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Add an object to the list of selected objects for export
		/// </summary>
		/// <param name="obj">Object to add</param>
		public void AddSelectedObject(IPowerControlsObject obj)
		{
			// Duplicates are not filtered; the same object added twice appears twice.
			selectedObjects.Add(obj);
		}

		#endregion

		#region Component Designer generated code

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportWizardForm));
			this.SuspendLayout();
			// 
			// ExportWizardForm
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "ExportWizardForm";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
