/*
 * Plain field bag handed to the refresher thread; its running flag is cleared while lockObj is
 * held.
 */
using msclr.interop;
using Microsoft.Exchange.WebServices.Data;
using System;

namespace EWS
{
    class TokenData
    {
        public ExchangeService exchangeService;
        public TimeSpan tokenExpirationSpan;
        public String mailbox;
        public object lockObj;
        public ulong appKey;
        public Boolean running;
    }
}
