/*
 * Serves license sections, single values and the enforcement level by forwarding each request to
 * an injected IClsAccessor. Before each query the accessor is asked whether it is ready. If it is
 * not, the call either reconnects through ConnectAndGetReady, when autoReconnect was set at
 * construction, or returns an empty or default result without querying. The status field backs
 * IsHealthy and Status, and the OEM agent checker is handed back exactly as the constructor
 * received it.
 */
using System;
using System.Collections.Generic;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.CLM.Interfaces;
using Valnenix.CLM.SharedTypes.Rules;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.Diagnostics;
using System.Collections.ObjectModel;
using Valnenix.General.RAII;

namespace Valnenix.CLM
{
    internal class RemoteLicenseDataProvider : ILicenseDataProvider, IDisposable
    {
        #region class members
        /// <summary>
        /// The single source of license data; every query and every reconnect goes through it.
        /// </summary>
        readonly IClsAccessor clsAccessor;
        LicenseDataProviderState status;
        /// <summary>
        /// Decides between reconnecting and returning an empty result when the accessor is not
        /// ready, and stays fixed for the object's lifetime.
        /// </summary>
        readonly bool autoReconnect;
        readonly IOemValidAgentChecker oemValidAgentChecker;
        #endregion

        #region constructor
        /// <summary>
        /// Only stores the dependencies and makes no connection, so the first query is what decides
        /// whether to connect.
        /// </summary>
        internal RemoteLicenseDataProvider(IClsAccessor clsAccessor, bool autoReconnect, IOemValidAgentChecker oemValidAgentChecker)
        {
            const string THIS_METHOD = "RemoteLicenseDataProvider::RemoteLicenseDataProvider";
            Logger.MethodStart(THIS_METHOD, clsAccessor);
            this.clsAccessor = clsAccessor;
            this.autoReconnect = autoReconnect;
            this.oemValidAgentChecker = oemValidAgentChecker;
        }
        #endregion

        #region methods
        public ReadOnlyCollection<string> GetSection(string sectionTitle, bool encrypted)
        {
            // Validation is on by default: performValidation is passed as true to the full
            // overload.
            return GetSection(sectionTitle, encrypted, true);
        }

        public ReadOnlyCollection<string> GetSection(string sectionTitle, bool encrypted, bool performValidation)
        {
            const string THIS_METHOD = "RemoteLicenseDataProvider::GetSection";
            Logger.MethodStart(THIS_METHOD);
            var section = new List<string>();
            try
            {
                // When the accessor is not ready and autoReconnect is false, the caller gets an
                // empty read-only list, which looks the same as a section with no lines.
                if (!clsAccessor.IsReadyForChecks)
                {
                    if (!autoReconnect)
                    {
                        return section.AsReadOnly();
                    }
                    clsAccessor.ConnectAndGetReady();
                }
                // The lines are copied into section, which the finally block logs; if
                // GetLicenseSection throws, AddRange never runs and the log shows an empty list.
                section.AddRange(clsAccessor.GetLicenseSection(sectionTitle, encrypted, performValidation));
                return section.AsReadOnly();
            }
            finally
            {
                Logger.MethodEnd(THIS_METHOD, section.AsReadOnly());
            }
        }

        public string GetValue(string sectionTitle, string valuePrefix, bool encrypted, bool optional)
        {
            const string THIS_METHOD = "RemoteLicenseDataProvider::GetValue";
            Logger.MethodStart(THIS_METHOD, sectionTitle, valuePrefix, encrypted, optional);
            var value = "";
            try
            {
                // First of all, check the license has been read
                if (!clsAccessor.IsReadyForChecks)
                {
                    // Without autoReconnect, an unready accessor yields an empty string rather
                    // than an exception.
                    if (!autoReconnect)
                    {
                        return value;
                    }
                    clsAccessor.ConnectAndGetReady();
                }
                value = clsAccessor.GetLicenseValue(sectionTitle, valuePrefix, encrypted, optional);
                return value;
            }
            finally
            {
                Logger.MethodEnd(THIS_METHOD, value);
            }
        }

        public Enforcements Enforcement
        {
            get
            {
                const string THIS_METHOD = "RemoteLicenseDataProvider::Enforcement";
                Logger.MethodStart(THIS_METHOD);
                Enforcements result = Enforcements.None;
                try
                {
                    // Loops until a value is returned, rechecking readiness on each pass. After a
                    // LicensingException, the next pass reconnects if the accessor now reports
                    // itself not ready, and otherwise simply reads Enforcement again.
                    while (true)   // do this as many times as is required
                    {
                        // First of all, check the license has been read
                        if (!clsAccessor.IsReadyForChecks)
                        {
                            if (!autoReconnect)
                            {
                                // Returns Enforcements.None when the accessor is not ready and
                                // reconnecting is off.
                                return result;
                            }
                            clsAccessor.ConnectAndGetReady();
                        }
                        try
                        {
                            result = clsAccessor.Enforcement;
                            return result;
                        }
                        catch (LicensingException) {}
                    }
                }
                finally
                {
                    Logger.MethodEnd(THIS_METHOD, result);
                }
            }
        }

        /// <summary>
        /// Whether to use this license, or another (potentially the default obsolete
        /// licensing system).
        /// </summary>
        public bool IsHealthy
        {
            get
            {
                // True only when status equals Healthy; every other state reports unhealthy.
                return (LicenseDataProviderState.Healthy == status);
            }
        }

        public LicenseDataProviderState Status
        {
            get { return status; }
        }

        public ReadOnlyCollection<string> VersionCompatibility
        {
            get { throw new NotImplementedException(); }
        }

        public string Checksum
        {
            get { throw new NotImplementedException(); }
        }


        public IOemValidAgentChecker OemValidAgentChecker
        {
            // Returns the checker given to the constructor as it was passed, with no null check.
            get { return oemValidAgentChecker; }
        }

        public EncryptionDictionary EncryptionMap
        {
            get { throw new NotImplementedException(); }
        }

        public string ProductName
        {
            get { throw new NotImplementedException(); }
        }
        #endregion

        public string LicenseString
        {
            get
            {
                // This provider always reports an empty license string.
                return string.Empty;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
