using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.CLM.CLS.Interfaces
{
    /// <summary>
    /// Typed reading of a license. Every Get member returns false when the value can't be read;
    /// the out values then hold nothing usable (lists are empty, never null).
    /// </summary>
    public interface ILicenseReader : IDisposable
    {
        ILicenseDataProvider LicenseDataProvider { get; }
        IOemValidAgentChecker OemValidAgentChecker { get; }

        bool GetLicenseId(out string licenseId, out bool isOnline);
        bool IsClsEnabled(out bool clsEnabled);
        bool GetSln(out string sln);
        bool GetHaspKeyId(out string id);
        bool GetSubscriptionLength(out uint subscriptionLength, out bool unlimited, out bool defaultLicense);
        bool GetStartDate(out DateTime startDate);
        bool GetSeatLimit(out int seatLimit, out bool limited);
        bool GetExchangeServerCount(out int count, out bool limited);
        bool GetExchangeServerName(int index, out string name);
        bool GetExchangeServerQuotaSlots(out int slots);
        bool GetSharePointDatabaseCount(out int count, out bool limited);
        bool GetSharePointDatabaseName(int index, out string name);
        bool GetSharePointDatabaseGuid(int index, out string guid);
        bool GetSharePointDbaseQuotaSlots(out int slots);
        bool GetExchangeMailboxLimit(out int mailboxLimit, out bool limited);
        bool GetSharePointTerabyteLimit(out decimal terabyteLimit, out bool limited);
        bool GetLicensedSqlInstanceCount(out int? licensedSqlInstances);
        string GetSaltForGuidHash();
        bool CheckAgentKey(PowerControlsAgent agent);
        bool GetAgentNameByKey(PowerControlsAgent agent, out string agentName);
        bool GetListOfAgents(out ReadOnlyCollection<string> agents);
        IEnumerable<AgentInfo> GetPcexAgents();

        /// <summary>
        /// checkAgent, when given, decides each agent's status (agent, force a fresh read); null
        /// leaves the status to the reader.
        /// </summary>
        ReadOnlyCollection<string> GetPcexAgentNamesAndStatus(Func<PowerControlsAgent, bool, bool> checkAgent);
        ReadOnlyCollection<string> GetPcspAgentNamesAndStatus();
        ReadOnlyCollection<string> GetPcSqlAgentNamesAndStatus();
    }
}
