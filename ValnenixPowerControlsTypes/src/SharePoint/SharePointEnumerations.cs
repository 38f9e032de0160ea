using System;

namespace Valnenix.PowerControls.Types.SharePoint.Enumerations
{
    /// <summary>
    /// What an export writes (combinable).
    /// </summary>
    [Flags]
    public enum ExportFlags
    {
        None = 0,
        ExportSubFolders = 1,
        ExportRootNode = 2,
        ExportCurrentVersion = 4,
        ExportPreviousVersions = 8,
        ExportAllVersions = ExportCurrentVersion | ExportPreviousVersions,
        ReplaceInvalidCharacters = 16,
        MaintainMessagePath = 32,
        InsertTokens = 64
    }

    /// <summary>
    /// Which objects an export writes.
    /// </summary>
    [Flags]
    public enum ExportTypes
    {
        None = 0,
        Items = 1,
        Attachments = 2,
        All = Items | Attachments
    }

    /// <summary>
    /// The answer to an overwrite question during a copy.
    /// </summary>
    public enum ConfirmationResult
    {
        Cancel,
        Overwrite,
        OverwriteAll,
        Rename,
        RenameAll,
        Skip,
        SkipAll
    }

    /// <summary>
    /// What a copy does with an object it could not write as it is.
    /// </summary>
    public enum CopyErrorActions
    {
        Cancel,
        Skip,
        Overwrite,
        Rename
    }

    /// <summary>
    /// Whether a copy filters the pages list by its id (read from a setting by name).
    /// </summary>
    public enum FilterPagesListId
    {
        Disabled,
        Enabled
    }

    /// <summary>
    /// SharePoint list template ids.
    /// </summary>
    public enum SharePointListServerTemplate
    {
        InvalidType = -1,
        GenericList = 100,
        DocumentLibrary = 101,
        Survey = 102,
        Links = 103,
        Announcements = 104,
        ContactsList = 105,
        Calendar = 106,
        Tasks = 107,
        DiscussionBoard = 108,
        PictureLibrary = 109,
        DataSources = 110,
        XmlForm = 115,
        CustomGrid = 120,
        DataConnectionLibrary = 130,
        WorkflowHistory = 140,
        ProjectTasks = 150,
        Agenda = 201,
        MeetingUser = 202,
        Decision = 204,
        ThingsToBring = 211,
        TextBox = 210,
        StatusList = 432,
        IssuesList = 1100,
        WebPageLibrary = 119,
        Report = 433,
        SlideLibrary = 2100,
        TranslationManagementLibrary = 1300,
        TranslatorList = 1301,
        Circulation = 405,
        ImeDictionary = 499
    }

    /// <summary>
    /// Which pages of the export wizard show.
    /// </summary>
    public enum ExportWizardPath
    {
        AllPages,
        DestinationOnly
    }

    /// <summary>
    /// The pages of the export wizard.
    /// </summary>
    public enum WizardPages
    {
        Select,
        Destination
    }
}

namespace Valnenix.PowerControls.Types.SharePoint.SPDeployment
{
    /// <summary>
    /// SharePoint versions, by major build number.
    /// </summary>
    public enum SharePointVersion
    {
        Unknown = 0,
        SharePoint2010 = 14,
        SharePoint2013 = 15,
        SharePoint2016 = 16,
        SharePoint2019 = 17,
        SharePointSubscriptionEdition = 18
    }
}
