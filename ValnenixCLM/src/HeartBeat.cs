using System;
using System.Threading;
using Valnenix.CLM.Interfaces;
using Valnenix.CLM.Properties;
using Valnenix.CLM.LicensorService;

namespace Valnenix.CLM
{
    /// <summary>
    /// Heart Beat thread class
    /// </summary>
    internal class HeartBeat : IDisposable
    {
        private bool isDisposed;
        private Timer timer;
        private string encryptedLicense;
        /// <summary>
        /// In milliseconds: one minute.
        /// </summary>
        private const int minimalHeartBeatPeriod = 60000;

        /// <summary>
        /// Serialises overlapping timer callbacks and keeps Dispose from racing an outage update.
        /// </summary>
        private object beatLock = new object();
        private IOutageLogger outageLogger;
        private ILicensorService licensorServiceClient;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="license"> A string containing this Client's license</param>
        /// <param name="logger">Instance of <see cref="IOutageLogger"/> dependency</param>
        /// <param name="client">Instance of <see cref="ILicensorService"/> request strategy dependency</param>
        public HeartBeat(string license, IOutageLogger logger, ILicensorService client)
        {
            if (string.IsNullOrEmpty(license) || logger == null || client == null)
            {
                throw new ArgumentException();
            }

            encryptedLicense = license;
            outageLogger = logger;
            licensorServiceClient = client;

            // Minimal allowable heartbeat period is 1 minute.
            int heartBeatPeriod = Settings.Default.OutageHeartBeatInterval;
            // Configured values under one minute are raised. For example, 30000 ms becomes 60000
            // ms.
            if (heartBeatPeriod < minimalHeartBeatPeriod)
            {
                heartBeatPeriod = minimalHeartBeatPeriod;
            }
            // A due time of 0 makes the first beat fire immediately on a pool thread, before the
            // constructor returns.
            timer = new Timer(new TimerCallback(this.OnTimeEvent), null, 0, heartBeatPeriod);
        }

        /// <summary>
        /// Dtor
        /// </summary>
        public void Dispose()
        {
            // The flag is set before the timer is disposed. A callback already queued sees it
            // under the lock and returns without calling the service.
            isDisposed = true;
            timer.Dispose();
        }

        /// <summary>
        /// Performs the "Beat" by writing outage information to the server (updating daily subscription count)
        /// </summary>
        private void Beat()
        {
            lock (beatLock)
            {
                if (isDisposed) { return; } // if disposed while waiting on lock, then exit

                DateTime? outageStart = null;
                DateTime? outageEnd = null;
                // An existing outage record means earlier beats failed. Its start time and now are
                // reported as the outage range.
                bool outageOccurred = outageLogger.CheckOutageOccured();
                if (outageOccurred)
                {
                    outageStart = outageLogger.ReadOutage();
                    outageEnd = DateTime.Now.ToUniversalTime();
                }

                // Wrap in try catch because the writing to the registry may fail (HBEAT-32)
                try
                {
                    OutageInformation outageInformation = new OutageInformation()
                                                            {
                                                                License = encryptedLicense, 
                                                                OutageStartDate = outageStart,
                                                                OutageEndDate = outageEnd,
                                                            };

                    // A null response throws here and is handled like any failed beat.
                    bool success = licensorServiceClient.HeartBeat(outageInformation).IsSuccessful;
                    if (success == false)
                    {
                        throw new Exception("Failed to write outage to the client.");
                    }

                    // The log is cleared only after a successful send, so an unsent outage is kept
                    // for the next beat.
                    if (outageOccurred)
                    {
                        outageLogger.ClearLog();
                    }
                }
                catch (Exception)
                {
                    // Only the first failure writes a timestamp. Later failures leave it in place,
                    // so the reported outage runs from the first missed beat.
                    if (outageOccurred == false)
                    {
                        // heartbeat failed but no previous outage timestamp was created. Create a timestamp to start outage duration KPI.
                        outageLogger.WriteOutage(DateTime.Now.ToUniversalTime());
                    }
                    // Else the heartbeat failed but outage timestamp already exists.
                }
            }
        }

        /// <summary>
        /// Worker method to perform the Beat.
        /// </summary>
        /// <param name="oSource"></param>
        private void OnTimeEvent(object oSource)
        {
            Beat();
        }
    }
}
