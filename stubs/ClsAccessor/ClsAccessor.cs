// Stand-in for the central license server (CLS) accessor, the client of the license service on
// the admin server. No such server runs here: the accessor sits on the client access module
// stand-in, which finds no service, so connecting throws LicensingException. The query members
// never throw LicensingException (their callers retry on it without limit); they answer with the
// refusal values: no seat, no days, no enforcements, empty sections, and every quota server or
// database present without permission.
// Compiled into Valnenix.CLM (002), whose IClsAccessor it implements.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Valnenix.AdminServer.Common.Cam;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Definitions;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.CLM.Interfaces;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.CLM.SharedTypes.Rules;
using Valnenix.PCAS.ServerInterface;

namespace Valnenix.CLM
{
    internal sealed class ClsAccessor : IClsAccessor
    {
        private static readonly ReadOnlyCollection<string> Empty = new ReadOnlyCollection<string>(new string[0]);
        private readonly ClientAccessModule clientAccessModule = new ClientAccessModule();

        public ClsAccessor(ClientIdentifier clientIdentifier, OasConnectInfo oasConnectInfo)
        {
            ClientIdentifier = clientIdentifier;
            ParentWindow = oasConnectInfo.ParentWindow;
        }

        public ClsAccessorState State { get; private set; }

        public bool IsReadyForChecks
        {
            get { return State == ClsAccessorState.ReadyForChecks; }
        }

        public ClientIdentifier ClientIdentifier { get; private set; }

        public IWin32Window ParentWindow { get; set; }

        public string ServerAddress
        {
            get { return string.Empty; }
        }

        public bool IsConnectedToServer
        {
            get { return IsReadyForChecks; }
        }

        public bool IsSharePointQuotaLicensingEnabled
        {
            get { return false; }
        }

        public bool IsExchangeQuotaLicensingEnabled
        {
            get { return false; }
        }

        public Enforcements Enforcement
        {
            get { return Enforcements.None; }
        }

        /// <summary>
        /// Looks for the license service among the server's services; with none found the state is
        /// NoServer and LicensingException is thrown.
        /// </summary>
        public void ConnectAndGetReady()
        {
            List<ServiceInformation> services;
            if (!clientAccessModule.GetServiceList(true, out services) || services.Count == 0)
            {
                State = ClsAccessorState.NoServer;
                throw new LicensingException((int)ClientErrorCode.Fail, "No license server could be reached.");
            }
            State = ClsAccessorState.NoLicenseService;
            throw new LicensingException((int)ClientErrorCode.Fail, "The server offers no license service.");
        }

        public bool DoesClientHaveSeat(out int seatsRemaining, out int totalSeats)
        {
            seatsRemaining = 0;
            totalSeats = 0;
            return false;
        }

        public ReadOnlyCollection<string> GetLicenseSection(string sectionTitle, bool encrypted)
        {
            return Empty;
        }

        public ReadOnlyCollection<string> GetLicenseSection(string sectionTitle, bool encrypted, bool performValidation)
        {
            return Empty;
        }

        public string GetLicenseValue(string sectionTitle, string valuePrefix, bool encrypted, bool optional)
        {
            return string.Empty;
        }

        public void GetDaysRemaining(out double daysRemaining, out bool unlimited)
        {
            daysRemaining = 0;
            unlimited = false;
        }

        public QuotaErrorCode IsDatabaseQuotaLicensed(string databaseName, Guid identifier, out int vacantSlots)
        {
            vacantSlots = 0;
            return QuotaErrorCode.DQE_PRESENT_NO_PERM;
        }

        public QuotaErrorCode AddDatabaseToQuotaLicense(string databaseName, Guid identifier)
        {
            return QuotaErrorCode.DQE_PRESENT_NO_PERM;
        }

        public QuotaErrorCode IsServerQuotaLicensed(string serverName, out int vacantSlots)
        {
            vacantSlots = 0;
            return QuotaErrorCode.SQE_PRESENT_NO_PERM;
        }

        public QuotaErrorCode AddServerToQuotaLicense(string serverName)
        {
            return QuotaErrorCode.SQE_PRESENT_NO_PERM;
        }

        public void Disconnect()
        {
            State = ClsAccessorState.None;
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
