using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Runtime.Serialization;

namespace Valnenix.CLM.LicensorService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "LicensorService.ILicensorService")]
    internal interface ILicensorService
    {
        [OperationContract(Action = "http://tempuri.org/ILicensorService/RequestLicense", ReplyAction = "http://tempuri.org/ILicensorService/RequestLicenseResponse")]
        RequestLicenseResponse RequestLicense(LicenseRequestData requestData);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/Activate", ReplyAction = "http://tempuri.org/ILicensorService/ActivateResponse")]
        ActivationStatus Activate(string license);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/GetLicenseInformation", ReplyAction = "http://tempuri.org/ILicensorService/GetLicenseInformationResponse")]
        LicenseInformationResponse GetLicenseInformation(string license, LicenseInformationFlags flags);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/RegisterMailboxes", ReplyAction = "http://tempuri.org/ILicensorService/RegisterMailboxesResponse")]
        RegisterMailboxResponse RegisterMailboxes(string license, List<Guid> mailboxes);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/CheckMailboxes", ReplyAction = "http://tempuri.org/ILicensorService/CheckMailboxesResponse")]
        CheckMailboxResponse CheckMailboxes(string license, List<Guid> mailboxes);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/RegisterSPDatabase", ReplyAction = "http://tempuri.org/ILicensorService/RegisterSPDatabaseResponse")]
        RegisterSPDatabaseResponse RegisterSPDatabase(string license, Guid databaseId, ulong databaseSize);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/CheckSPDatabase", ReplyAction = "http://tempuri.org/ILicensorService/CheckSPDatabaseResponse")]
        CheckSPDatabaseResponse CheckSPDatabase(string license, Guid databaseId, ulong databaseSize);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/UpdateSPDatabaseSize", ReplyAction = "http://tempuri.org/ILicensorService/UpdateSPDatabaseSizeResponse")]
        UpdateSPDatabaseSizeResponse UpdateSPDatabaseSize(string license, Guid databaseId, ulong newDatabaseSize);

        [OperationContract(Action = "http://tempuri.org/ILicensorService/HeartBeat", ReplyAction = "http://tempuri.org/ILicensorService/HeartBeatResponse")]
        Response HeartBeat(ClientInformation clientInformation);
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "RegisterSPDatabaseResult", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Responses")]
    internal enum RegisterSPDatabaseResult
    {

        [EnumMember]
        Success = 0,
        [EnumMember]
        Failure = 1,
        [EnumMember]
        NotEnoughCapacity = 2,
        [EnumMember]
        DatabaseAlreadyRegistered = 3
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "PeriodEnforcementType", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Enums")]
    internal enum PeriodEnforcementType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        ActivationOnFirstUse = 1,
        [EnumMember]
        ActivationOnSpecificDate = 2
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "UpdateSPDatabaseSizeResult", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Responses")]
    internal enum UpdateSPDatabaseSizeResult
    {

        [EnumMember]
        Success = 0,
        [EnumMember]
        Failure = 1,
        [EnumMember]
        UnregisteredDb = 2,
        [EnumMember]
        NotEnoughCapacity = 3,
        [EnumMember]
        SmallerThanMaxDbSize = 4
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "RequestLicenseResult", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Enums")]
    internal enum RequestLicenseResult
    {
        [EnumMember]
        KeySendingInitiated = 0,
        [EnumMember]
        KeyAlreadyRequested = 1,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "GracePeriodStatus", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Enums")]
    internal enum GracePeriodStatus
    {

        [EnumMember]
        NotExists = 0,
        [EnumMember]
        NotStarted = 1,
        [EnumMember]
        Active = 2,
        [EnumMember]
        Expired = 3
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LicenseStatus", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Enums")]
    internal enum LicenseStatus
    {

        [EnumMember]
        NotExists = 0,
        [EnumMember]
        Inactive = 1,
        [EnumMember]
        Active = 2
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ActivationStatus", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Enums")]
    internal enum ActivationStatus
    {

        [EnumMember]
        Activated = 0,
        [EnumMember]
        NotActivated = 1,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Name = "LicenseInformationFlags", Namespace = "http://schemas.datacontract.org/2004/07/Licensing.Service.Types.Responses")]
    internal enum LicenseInformationFlags
    {
        [EnumMember]
        Status = 1,
        [EnumMember]
        PeriodInformation = 2,
        [EnumMember]
        MailboxCountInformation = 4,
        [EnumMember]
        TerabyteCountInformation = 8,
        [EnumMember]
        SqlInstancesCountInformation = 16,
        [EnumMember]
        GracePeriodInformation = 32,
        [EnumMember]
        AgentsInformation = 64,
        [EnumMember]
        Version = 128,
        [EnumMember]
        Enforcements = 256,
        [EnumMember]
        IsCustomRequest = 512,
        [EnumMember]
        All = 4095
    }
}
