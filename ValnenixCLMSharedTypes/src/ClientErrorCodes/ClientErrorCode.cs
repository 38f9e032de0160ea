/*
 * Codes a licensing check can report back to a client. Only None is given a number; each later
 * member takes the next value by position, so Pass is 1 and Fail is 2. Inserting or reordering a
 * member therefore shifts the value of every member after it, which matters wherever these codes
 * are stored or exchanged as integers.
 */
namespace Valnenix.CLM.SharedTypes.ClientErrorCodes
{
    public enum ClientErrorCode
    {
        None = 0,
        Pass,
        Fail,
        FailAlreadyHandled,
        MissingLicenseFile,
        InvalidLicenseFile,
        InvalidHaspKey,
        SubscriptionExpired,
        AgentNotAvailable,
        ServerNotLicensed,
        DatabaseNotLicensed,
        FailOEM,
        TrialLicenseError,
        OnlineLicenseDeactivated,
        StaticLicenseInEffect,
        OnlineLicenseNoCommunication,
        OnlineMailboxEnforcement,
        OnlineTooManyMailboxes,
        OnlineTerabyteEnforcement,
        OnlineLicenseNotExists,
        TBEnforcementSPDatabaseCanBeOpened,
        TBEnforcementSPDatabaseCanBeOpenedIfRegisteredOrUpdated,
        TBEnforcementSPDatabaseWillExceedLimit,
        ActivationRequired,
        OnlineLicenseFutureActivation,
        ExitImmediately,
        GracePeriodNotExists,
        GracePeriodNotStarted,
        GracePeriodActive,
        GracePeriodExpired,
        InvalidLicenseKey,
        /// <summary>
        /// The license holds neither a local nor an online limit for the queried module.
        /// </summary>
        NoMailboxLicenseModule
    }
}
