// Stand-in for the license reading library's readers. With no license format available, a reader
// reads nothing from its source: every query answers false with empty values (lists are empty,
// never null), so no license id, agent, limit, subscription or trial length is ever found.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.CLM.CLS
{
    public static class LicenseReaderFactory
    {
        public static ILicenseReader GetLicenseReader(ILicenseDataProvider licenseDataProvider, IAgentNameProvider agentNameProvider, IOemValidAgentChecker oemValidAgentChecker, bool useLicenseCodes)
        {
            return new LicenseReader(licenseDataProvider, agentNameProvider, oemValidAgentChecker);
        }
    }

    /// <summary>
    /// Reader over a license source.
    /// </summary>
    public sealed class LicenseReader : UnlicensedReader
    {
        public LicenseReader(ILicenseDataProvider licenseDataProvider, IAgentNameProvider agentNameProvider, IOemValidAgentChecker oemValidAgentChecker)
            : base(licenseDataProvider, agentNameProvider, oemValidAgentChecker)
        {
        }
    }

    /// <summary>
    /// Reader used when there is no license at all (the free trial case).
    /// </summary>
    public sealed class NoLicenseReader : UnlicensedReader
    {
        public NoLicenseReader(IAgentNameProvider agentNameProvider, IOemValidAgentChecker oemValidAgentChecker, ClientIdentifier clientIdentifier)
            : base(LicenseDataProviderFactory.GetDataProvider(false, string.Empty, agentNameProvider == null ? null : agentNameProvider.OemDict, null), agentNameProvider, oemValidAgentChecker)
        {
        }
    }

    public abstract class UnlicensedReader : ILicenseReader
    {
        private static readonly ReadOnlyCollection<string> Empty = new ReadOnlyCollection<string>(new string[0]);
        private readonly IAgentNameProvider agentNameProvider;

        protected UnlicensedReader(ILicenseDataProvider licenseDataProvider, IAgentNameProvider agentNameProvider, IOemValidAgentChecker oemValidAgentChecker)
        {
            LicenseDataProvider = licenseDataProvider;
            this.agentNameProvider = agentNameProvider;
            OemValidAgentChecker = oemValidAgentChecker;
        }

        public ILicenseDataProvider LicenseDataProvider { get; private set; }
        public IOemValidAgentChecker OemValidAgentChecker { get; private set; }

        public bool GetLicenseId(out string licenseId, out bool isOnline) { licenseId = string.Empty; isOnline = false; return false; }
        public bool IsClsEnabled(out bool clsEnabled) { clsEnabled = false; return false; }
        public bool GetSln(out string sln) { sln = string.Empty; return false; }
        public bool GetHaspKeyId(out string id) { id = string.Empty; return false; }
        public bool GetSubscriptionLength(out uint subscriptionLength, out bool unlimited, out bool defaultLicense) { subscriptionLength = 0; unlimited = false; defaultLicense = false; return false; }
        public bool GetStartDate(out DateTime startDate) { startDate = DateTime.MinValue; return false; }
        public bool GetSeatLimit(out int seatLimit, out bool limited) { seatLimit = 0; limited = false; return false; }
        public bool GetExchangeServerCount(out int count, out bool limited) { count = 0; limited = false; return false; }
        public bool GetExchangeServerName(int index, out string name) { name = string.Empty; return false; }
        public bool GetExchangeServerQuotaSlots(out int slots) { slots = 0; return false; }
        public bool GetSharePointDatabaseCount(out int count, out bool limited) { count = 0; limited = false; return false; }
        public bool GetSharePointDatabaseName(int index, out string name) { name = string.Empty; return false; }
        public bool GetSharePointDatabaseGuid(int index, out string guid) { guid = string.Empty; return false; }
        public bool GetSharePointDbaseQuotaSlots(out int slots) { slots = 0; return false; }
        public bool GetExchangeMailboxLimit(out int mailboxLimit, out bool limited) { mailboxLimit = 0; limited = false; return false; }
        public bool GetSharePointTerabyteLimit(out decimal terabyteLimit, out bool limited) { terabyteLimit = 0; limited = false; return false; }
        public bool GetLicensedSqlInstanceCount(out int? licensedSqlInstances) { licensedSqlInstances = null; return false; }
        public string GetSaltForGuidHash() { return string.Empty; }
        public bool CheckAgentKey(PowerControlsAgent agent) { return false; }
        public bool GetListOfAgents(out ReadOnlyCollection<string> agents) { agents = Empty; return false; }
        public IEnumerable<AgentInfo> GetPcexAgents() { return new AgentInfo[0]; }
        public ReadOnlyCollection<string> GetPcexAgentNamesAndStatus(Func<PowerControlsAgent, bool, bool> checkAgent) { return Empty; }
        public ReadOnlyCollection<string> GetPcspAgentNamesAndStatus() { return Empty; }
        public ReadOnlyCollection<string> GetPcSqlAgentNamesAndStatus() { return Empty; }

        /// <summary>
        /// A name lookup only (it says nothing about the agent being licensed): the brand's name
        /// for the agent.
        /// </summary>
        public bool GetAgentNameByKey(PowerControlsAgent agent, out string agentName)
        {
            var names = agentNameProvider as AgentNameProvider;
            agentName = names == null ? agent.ToString() : names.GetAgentName(agent);
            return !string.IsNullOrEmpty(agentName);
        }

        public void Dispose()
        {
            if (LicenseDataProvider != null)
            {
                LicenseDataProvider.Dispose();
            }
        }
    }

    /// <summary>
    /// An agent entry of a license. Entries are decoded with the brand's agent letters in the
    /// license format, which is not available here, so no entry initialises.
    /// </summary>
    public class Agent
    {
        public Agent(string name, string agentLetters, out bool initialised)
        {
            Name = name;
            AgentID = PowerControlsAgent.None;
            initialised = false;
        }

        public string Name { get; private set; }

        public PowerControlsAgent AgentID { get; private set; }
    }
}
