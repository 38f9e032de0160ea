/*
 * Names the agents and components of the suite. Values after None are numbered by position, so
 * inserting or reordering a member shifts every later value.
 */
namespace Valnenix.CLM.SharedTypes.PowerControlsAgents
{
    public enum PowerControlsAgent
    {
        None = 0,
        NtBackup,
        BackupExec,
        Emc,
        ArcServe,
        NetBackup,
        Tivoli,
        PstSource,
        Hp,
        CommVault,
        UltraBac,
        AdvancedSearch,
        ContentAnalysis,
        AdministrativeService,
        UmbrellaExchange,
        UmbrellaSharePoint,
        AdvancedSearchSharePoint,
        NativeBackup,
        MetaLogix,
        PublicFolders,
        StorSimple,
        ArchiveMailboxes,
        UmbrellaSql,
        Altiris,
        CloudAccessSp,
        CopyServiceAgent,
        ScheduledActions,
        PowerDash,
        OpenTargetWizard,
        /// <summary>
        /// Having no explicit value, the marker is always one above the last real agent, so it
        /// stays a valid upper bound only while it is kept last.
        /// </summary>
        EndOfAgentListMarker // This must always be the last agent in the list!!!
    }
}
