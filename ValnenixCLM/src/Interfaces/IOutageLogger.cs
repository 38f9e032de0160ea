/*
 * Internal contract to store, detect, read and clear one recorded outage time.
 */
using System;

namespace Valnenix.CLM.Interfaces
{
    interface IOutageLogger
    {
        bool CheckOutageOccured();
        DateTime ReadOutage();
        void WriteOutage(DateTime outage);
        void ClearLog();
    }
}
