namespace Valnenix.CLM.SharedTypes.Rules
{
    using System;

    /// <summary>
    ///     Enforcements.
    /// </summary>
    [Flags]
    public enum Enforcements
    {
        None = 0,
        Mailbox = 1,
        ExchangeServer = 1 << 1,
        HardwareKeySubscription = 1 << 2,
        SoftwareKeySubscriptionLicense = 1 << 3,
        SoftwareKeySubscriptionRegistry = 1 << 4,
        /// <summary>
        /// Bits 5 to 7 are held back so they are never reused for other meanings.
        /// </summary>
        Reserved07 = 1 << 5,
        Reserved08 = 1 << 6,
        Reserved09 = 1 << 7,
        SharePointDatabase = 1 << 8,
        Seat = 1 << 9,
        QuotaExchangeServer = 1 << 10,
        QuotaSharePointDatabase = 1 << 11,
        HardwareCls = 1 << 12,
        Terabyte = 1 << 13,
        /// <summary>
        /// Lifts the hardware key requirement of HardwareKeySubscription.
        /// </summary>
        AperioDesktop = 1 << 14,
        /// <summary>
        /// Every enforcement bit; taken as the answer when the enforcements can't be read.
        /// </summary>
        FlagsMask = Mailbox | ExchangeServer | HardwareKeySubscription | SoftwareKeySubscriptionLicense |
                    SoftwareKeySubscriptionRegistry | SharePointDatabase | Seat | QuotaExchangeServer |
                    QuotaSharePointDatabase | HardwareCls | Terabyte,
    }
}
