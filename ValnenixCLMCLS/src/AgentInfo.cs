using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.CLM.CLS
{
    /// <summary>
    /// An agent with the name it is shown under.
    /// </summary>
    public class AgentInfo
    {
        public AgentInfo(string name, PowerControlsAgent agentId)
        {
            Name = name;
            AgentID = agentId;
        }

        public string Name { get; private set; }

        public PowerControlsAgent AgentID { get; private set; }
    }
}
