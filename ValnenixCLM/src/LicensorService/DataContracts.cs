using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Valnenix.CLM.LicensorService
{
    // Data contracts of the online license service, in the shape its client code reads them.

    internal static class ContractNamespaces
    {
        internal const string Requests = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Requests";
        internal const string Responses = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Responses";
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LicenseRequestData", Namespace = ContractNamespaces.Requests)]
    internal class LicenseRequestData
    {
        [DataMember] public bool MarketingAgreement { get; set; }
        [DataMember] public string CompanyName { get; set; }
        [DataMember] public string CompanyAddress { get; set; }
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public string Phone { get; set; }
        [DataMember] public Guid SecurityCode { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ClientInformation", Namespace = ContractNamespaces.Requests)]
    [KnownType(typeof(OutageInformation))]
    internal class ClientInformation
    {
        [DataMember] public string License { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "OutageInformation", Namespace = ContractNamespaces.Requests)]
    internal class OutageInformation : ClientInformation
    {
        [DataMember] public DateTime? OutageStartDate { get; set; }
        [DataMember] public DateTime? OutageEndDate { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Response", Namespace = ContractNamespaces.Responses)]
    [KnownType(typeof(RequestLicenseResponse))]
    internal class Response
    {
        [DataMember] public bool IsSuccessful { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "RequestLicenseResponse", Namespace = ContractNamespaces.Responses)]
    internal class RequestLicenseResponse : Response
    {
        [DataMember] public RequestLicenseResult? RequestLicenseResult { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "GracePeriodResponse", Namespace = ContractNamespaces.Responses)]
    internal class GracePeriodResponse : Response
    {
        [DataMember] public DateTime? StartDate { get; set; }
        [DataMember] public int? GracePeriod { get; set; }
        [DataMember] public double? RemainingGracePeriod { get; set; }
        [DataMember] public GracePeriodStatus? Status { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LicensedBytesResponse", Namespace = ContractNamespaces.Responses)]
    internal class LicensedBytesResponse : Response
    {
        [DataMember] public ulong? LicensedBytesCount { get; set; }
        [DataMember] public ulong? CurrentLicensedBytesCount { get; set; }
        [DataMember] public ulong? RemainingCapacity { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LicensedPeriodResponse", Namespace = ContractNamespaces.Responses)]
    internal class LicensedPeriodResponse : Response
    {
        [DataMember] public PeriodEnforcementType EnforcementType { get; set; }
        [DataMember] public double? RemainingDays { get; set; }
        [DataMember] public DateTime? ExpirationDate { get; set; }
        [DataMember] public int? SubscriptionLength { get; set; }
        [DataMember] public bool? IsLicenseActivated { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "EnforcementsResponse", Namespace = ContractNamespaces.Responses)]
    internal class EnforcementsResponse : Response
    {
        [DataMember] public int? Enforcements { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AgentsResponse", Namespace = ContractNamespaces.Responses)]
    internal class AgentsResponse : Response
    {
        [DataMember] public int? Agents { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LicenseInformationResponse", Namespace = ContractNamespaces.Responses)]
    internal class LicenseInformationResponse : Response
    {
        [DataMember] public LicenseStatus? LicenseStatus { get; set; }
        [DataMember] public GracePeriodResponse GracePeriod { get; set; }
        [DataMember] public LicensedBytesResponse LicensedBytes { get; set; }
        [DataMember] public LicensedPeriodResponse LicensedPeriod { get; set; }
        [DataMember] public string Version { get; set; }
        [DataMember] public int? LicensedSqlInstancesCount { get; set; }
        [DataMember] public EnforcementsResponse Enforcements { get; set; }
        [DataMember] public AgentsResponse Agents { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CheckMailboxResponse", Namespace = ContractNamespaces.Responses)]
    internal class CheckMailboxResponse : Response
    {
        [DataMember] public int? LicensedMailboxCount { get; set; }
        [DataMember] public int? CurrentLicensedMailboxCount { get; set; }
        [DataMember] public List<Guid> UnlicensedMailboxes { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "RegisterMailboxResponse", Namespace = ContractNamespaces.Responses)]
    internal class RegisterMailboxResponse : Response
    {
        [DataMember] public bool AreTooManyMailboxes { get; set; }
        [DataMember] public int? LicensedMailboxCount { get; set; }
        [DataMember] public int? CurrentLicensedMailboxCount { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "RegisterSPDatabaseResponse", Namespace = ContractNamespaces.Responses)]
    internal class RegisterSPDatabaseResponse : Response
    {
        [DataMember] public RegisterSPDatabaseResult Result { get; set; }
        [DataMember] public LicensedBytesResponse LicensedBytesResponse { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "UpdateSPDatabaseSizeResponse", Namespace = ContractNamespaces.Responses)]
    internal class UpdateSPDatabaseSizeResponse : Response
    {
        [DataMember] public UpdateSPDatabaseSizeResult Result { get; set; }
        [DataMember] public LicensedBytesResponse LicensedBytesResponse { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CheckSPDatabaseResponse", Namespace = ContractNamespaces.Responses)]
    internal class CheckSPDatabaseResponse : Response
    {
        [DataMember] public bool IsDatabaseRegistered { get; set; }
        [DataMember] public bool? IsRequestedDbLargerThanCurrentDb { get; set; }
        [DataMember] public ulong? SizeDifference { get; set; }
    }
}
