using System;
using System.Windows.Forms;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>The windows whose placement is kept in the settings.</summary>
    public enum FormPreference
    {
        MainForm,
        OpenItemForm,
        PreviousVersionsForm,
        SearchForm
    }

    /// <summary>The credentials used for the copy service (stored as an int in the settings).</summary>
    public enum ACTSAuthType
    {
        UseSystem = 0,
        UseNew = 1
    }

    /// <summary>The answer to a site feature that is missing on the target.</summary>
    public enum FeatureNotFoundConfirmation
    {
        Cancel,
        No,
        NoToAll,
        Yes,
        YesToAll
    }

    /// <summary>Image indexes of the main form's tree image list.</summary>
    public enum SharePointImageListIndex
    {
        Farm = 0,
        DataStore = 1,
        Site = 2
    }

    /// <summary>Help topics opened by name (see HelpTopicIds for the numbers).</summary>
    public static class HelpTopic
    {
        public const int ArrangeColumns = 1029;
        public const int AdvancedSearch = 1053;
    }

    public enum SharePointHelpTag
    {
        OpenItemForm = 1046
    }

    public enum PowerControlsHelpTopic
    {
        SharePointSaveAttachmentsDialog = 1048
    }

    /// <summary>Thrown by the command-line parser with every invalid argument and the usage text.</summary>
    public class InvalidCommandArgumentException : Exception
    {
        public InvalidCommandArgumentException(string message)
            : base(message)
        {
        }
    }

    /// <summary>What the user did in the unlicensed-database message box.</summary>
    public class UnlicensedDBHandleResult
    {
        public UnlicensedDBHandleResult()
            : this(false, DialogResult.None)
        {
        }

        public UnlicensedDBHandleResult(bool licenseFileHasChanged, DialogResult licenseInfoDialogResult)
        {
            LicenseFileHasChanged = licenseFileHasChanged;
            LicenseInfoDialogResult = licenseInfoDialogResult;
        }

        public bool LicenseFileHasChanged { get; private set; }

        public DialogResult LicenseInfoDialogResult { get; private set; }
    }
}
