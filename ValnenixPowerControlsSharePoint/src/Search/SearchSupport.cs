using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;

namespace Valnenix.ContentExtraction.FileContentExtractor
{
    /// <summary>Tells whether the document-text extraction library that searching needs is installed.</summary>
    public interface ISearchLibraryValidator
    {
        bool IsSearchLibraryPresent();
    }

    /// <summary>
    /// Looks for the content-extraction library (Valnenix.ContentExtraction, which reads the text of
    /// plain-text and Office Open XML documents) beside the program; without it the search form
    /// reports searching as unavailable with its own message.
    /// </summary>
    public class SearchLibraryValidator : ISearchLibraryValidator
    {
        public const string LibraryAssemblyName = "Valnenix.ContentExtraction";

        public bool IsSearchLibraryPresent()
        {
            try
            {
                return Assembly.Load(LibraryAssemblyName) != null;
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is FileLoadException || ex is BadImageFormatException)
            {
                return false;
            }
        }
    }

    /// <summary>The folder where documents are extracted while their content is searched.</summary>
    public class SearchTempPathProvider : ISearchTempPathProvider
    {
        private readonly IAppTempPathProvider appTempPathProvider;

        public SearchTempPathProvider(IAppTempPathProvider appTempPathProvider)
        {
            this.appTempPathProvider = appTempPathProvider;
        }

        public string GetSearchTempPath()
        {
            return Path.Combine(appTempPathProvider.GetDefaultPcTempPath(), "Search");
        }
    }
}

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Shows a running search's progress in the search form's status strip: the progress bar
    /// follows the search, the label says how far it has got. Cancel stops the search.
    /// </summary>
    public class SharePointSearchProgressDisplay
    {
        private readonly AsyncOperationInfo operation;
        private readonly ToolStripProgressBar progressBar;
        private readonly ToolStripStatusLabel statusLabel;
        private readonly SharePointSearchCriteria criteria;

        public SharePointSearchProgressDisplay(AsyncOperationInfo operation, ToolStripProgressBar progressBar,
                                               ToolStripStatusLabel statusLabel, SharePointSearchCriteria criteria)
        {
            this.operation = operation;
            this.progressBar = progressBar;
            this.statusLabel = statusLabel;
            this.criteria = criteria;
        }

        /// <summary>Setting it to true cancels the search.</summary>
        public bool Cancel
        {
            set
            {
                if (value && operation != null)
                {
                    operation.Cancel();
                }
            }
        }

        /// <summary>Starts following the search.</summary>
        public void Go()
        {
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 0;
            progressBar.Visible = true;
            statusLabel.Text = string.Format(StringExpander.ExpandTokenisedString(Resources.STR_SEARCH_PROG_LBL_UPDATE), 0, 0);
            if (operation == null)
            {
                return;
            }
            operation.ProgressUpdated += OnProgressUpdated;
            operation.Completed += OnCompleted;
        }

        private void OnProgressUpdated(object sender, ProgressUpdatedEventArgs e)
        {
            progressBar.Value = Math.Max(0, Math.Min(100, e.PercentageComplete));
            if (!string.IsNullOrEmpty(e.Status))
            {
                statusLabel.Text = e.Status;
            }
        }

        private void OnCompleted(object sender, EventArgs e)
        {
            operation.ProgressUpdated -= OnProgressUpdated;
            operation.Completed -= OnCompleted;
            progressBar.Value = progressBar.Maximum;
            progressBar.Visible = false;
        }
    }
}
