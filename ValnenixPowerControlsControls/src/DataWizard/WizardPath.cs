namespace Valnenix.PowerControls.Controls.DataWizard
{
    /// <summary>
    /// Which pages a data wizard shows and what is opened after it. The two programs name the
    /// same paths differently, so the names of one path share one value:
    /// source and target pages, opening both (the guided and start-up wizard);
    /// the source page only (open a source, also for dropped files and "fix source");
    /// the target page only (open a target);
    /// the source page only, closing by itself once the given sources are loaded.
    /// The start-up box of the base wizard shows on the first of these paths.
    /// </summary>
    public enum WizardPath
    {
        AllPages = 0,
        ImportDatabase = AllPages,
        Guided = AllPages,
        ConnectTargetFromStartPage = AllPages,
        ExistingStoreOpenAtStartup = AllPages,

        SourceOnly = 1,
        OpenDatabase = SourceOnly,
        Source = SourceOnly,
        ConnectSourceFromMainForm = SourceOnly,
        NotYetDefined = SourceOnly,
        NoPath = SourceOnly,

        TargetOnly = 2,
        OpenServer = TargetOnly,
        ConnectTargetFromMainForm = TargetOnly,

        SourceOnlyAutoClose = 3,
        SourceOpen = SourceOnlyAutoClose,
        Upgrade = SourceOnlyAutoClose,
        AutoOpenSource = SourceOnlyAutoClose,
        CompareServerBackups = SourceOnlyAutoClose,
        ConnectGeneric = SourceOnlyAutoClose,

        UpdateAll = 4,
        BackupToServerBackups = 5,
        WizardPath_new = 6,
        WizardPath_existing = 7
    }
}
