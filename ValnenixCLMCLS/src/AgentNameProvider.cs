using System.Text.RegularExpressions;
using Valnenix.BrandConfig;
using Valnenix.BrandConfig.BrandResourceWrapper;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.CLM.CLS
{
    /// <summary>
    /// Names agents for display and gives each its bit in the online service's agent mask. Names
    /// and agent letters come from the brand configuration (CLM.dat) where it holds them.
    /// </summary>
    public class AgentNameProvider : IAgentNameProvider
    {
        private readonly EncryptionDictionary oemDict;

        public AgentNameProvider()
            : this(null)
        {
        }

        public AgentNameProvider(EncryptionDictionary oemDict)
        {
            this.oemDict = oemDict ?? new EncryptionDictionary();
        }

        public string AgentLetters
        {
            get { return BrandSpecific.Agents?.STR_AGENT_LETTERS ?? string.Empty; }
        }

        public EncryptionDictionary OemDict
        {
            get { return oemDict; }
        }

        /// <summary>
        /// The brand's name for the agent; an agent the brand names nothing for gets its member
        /// name split into words, e.g. CloudAccessSp gives "Cloud Access Sp".
        /// </summary>
        public string GetAgentName(PowerControlsAgent agent)
        {
            var agents = BrandSpecific.Agents;
            string name = agents == null ? null : BrandName(agents, agent);
            return string.IsNullOrEmpty(name) ? Regex.Replace(agent.ToString(), "(?<=[a-z])(?=[A-Z])", " ") : name;
        }

        private static string BrandName(BrandConfigurationAgents agents, PowerControlsAgent agent)
        {
            switch (agent)
            {
                case PowerControlsAgent.NtBackup: return agents.STR_AGENT_NAME_NTBACKUP;
                case PowerControlsAgent.BackupExec: return agents.STR_AGENT_NAME_BACKUPEXEC;
                case PowerControlsAgent.Emc: return agents.STR_AGENT_NAME_EMC;
                case PowerControlsAgent.ArcServe: return agents.STR_AGENT_NAME_ARCSERVE;
                case PowerControlsAgent.NetBackup: return agents.STR_AGENT_NAME_NETBACKUP;
                case PowerControlsAgent.Tivoli: return agents.STR_AGENT_NAME_TIVOLI;
                case PowerControlsAgent.PstSource: return agents.STR_AGENT_NAME_PST_SOURCE;
                case PowerControlsAgent.Hp: return agents.STR_AGENT_NAME_HP;
                case PowerControlsAgent.CommVault: return agents.STR_AGENT_NAME_COMMVAULT;
                case PowerControlsAgent.UltraBac: return agents.STR_AGENT_NAME_ULTRABAC;
                case PowerControlsAgent.AdvancedSearch: return agents.STR_AGENT_NAME_ADVANCED_SEARCH_EX;
                case PowerControlsAgent.ContentAnalysis: return agents.STR_AGENT_NAME_CONTENT_ANALYSIS;
                case PowerControlsAgent.AdministrativeService: return agents.STR_AGENT_NAME_ADMINISTRATIVE_SERVICE;
                case PowerControlsAgent.UmbrellaExchange: return agents.STR_AGENT_NAME_UMBRELLA_EXCHANGE;
                case PowerControlsAgent.UmbrellaSharePoint: return agents.STR_AGENT_NAME_UMBRELLA_SHAREPOINT;
                case PowerControlsAgent.AdvancedSearchSharePoint: return agents.STR_AGENT_NAME_ADVANCED_SEARCH_SP;
                case PowerControlsAgent.NativeBackup: return agents.STR_AGENT_NATIVE_BACKUP;
                case PowerControlsAgent.MetaLogix: return agents.STR_AGENT_NAME_METALOGIX;
                case PowerControlsAgent.PublicFolders: return agents.STR_AGENT_NAME_PUBLIC_FOLDERS;
                case PowerControlsAgent.StorSimple: return agents.STR_AGENT_NAME_STORSIMPLE;
                case PowerControlsAgent.ArchiveMailboxes: return agents.STR_AGENT_NAME_ARCHIVE_MAILBOXES;
                case PowerControlsAgent.UmbrellaSql: return agents.STR_AGENT_NAME_UMBRELLA_SQL;
                default: return null;
            }
        }

        /// <summary>
        /// One bit per agent, by its number: NtBackup (1) is bit 1, so None has no bit of its own.
        /// </summary>
        public int GetNumericRepresentationForAgentID(PowerControlsAgent agent)
        {
            var index = (int)agent;
            if (index <= 0 || index >= 31)
            {
                return 0;
            }
            return 1 << index;
        }
    }
}
