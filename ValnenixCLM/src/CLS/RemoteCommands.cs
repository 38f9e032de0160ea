using System;

namespace Valnenix.CLM.CLS
{
    /// <summary>
    /// Commands of the license server's security servant.
    /// </summary>
    public enum eSecurityServantCommands : uint
    {
        FindLicenseModule = 1,
        CommandInvoke
    }

    /// <summary>
    /// Commands of the Exchange quota license module.
    /// </summary>
    public enum QuotaSecurityCommands
    {
        CheckServerLicensed = 1,
        AddServerToLicense
    }

    /// <summary>
    /// Outcome of a license module check.
    /// </summary>
    public enum LicenseCheckResults
    {
        Licensed = 0,
        NotLicensed
    }

    /// <summary>
    /// The license server's answer to a command: its status and the command's result.
    /// </summary>
    [Serializable]
    public class SecurityCommandResponse
    {
        public SecurityCommandResponse(Valnenix.CLM.Definitions.ServerErrorCode errorCode, object results)
        {
            ErrorCode = errorCode;
            Results = results;
        }

        public Valnenix.CLM.Definitions.ServerErrorCode ErrorCode { get; private set; }

        public object Results { get; private set; }
    }

    /// <summary>
    /// A command for one license module of the server.
    /// </summary>
    [Serializable]
    public class SecurityCommandInvoke
    {
        public SecurityCommandInvoke(int moduleIndex, int commandId, object parameters)
        {
            ModuleIndex = moduleIndex;
            CommandId = commandId;
            Parameters = parameters;
        }

        public int ModuleIndex { get; private set; }

        public int CommandId { get; private set; }

        public object Parameters { get; private set; }
    }
}

namespace Valnenix.CLM.CLS.Definitions
{
    /// <summary>
    /// Quota answers: SQE_ for Exchange servers, DQE_ for SharePoint databases. Only *_PRESENT_PERM
    /// grants.
    /// </summary>
    public enum QuotaErrorCode
    {
        NoError = 0,
        SQE_PRESENT_PERM,
        SQE_PRESENT_NO_PERM,
        SQE_NOT_PRESENT_SLOTS_EMPTY,
        SQE_NOT_PRESENT_NOSLOTS_EMPTY,
        SQE_QUOTA_MANAGEMENT_FAILED,
        DQE_PRESENT_PERM,
        DQE_PRESENT_NO_PERM,
        DQE_NOT_PRESENT,
        DQE_NOT_PRESENT_SLOTS_EMPTY,
        DQE_NOT_PRESENT_NOSLOTS_EMPTY,
        DQE_QUOTA_MANAGEMENT_FAILED
    }
}
