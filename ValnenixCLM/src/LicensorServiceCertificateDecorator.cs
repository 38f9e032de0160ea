/*
 * Wraps another ILicensorService and forwards each call and its arguments unchanged. For the
 * length of each call it removes any process-wide certificate validation callback registered on
 * ServicePointManager, so the request runs under the framework's default certificate checking.
 * Every method follows the same steps: save and clear the callback, call the inner service inside
 * try, and put the saved callback back in finally. The saved callback is kept in one instance
 * property that all methods share.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using Valnenix.CLM.LicensorService;

namespace Valnenix.CLM
{
    internal class LicensorServiceCertificateDecorator : ILicensorService
    {
        /// <summary>
        /// The wrapped service that receives every forwarded call; set once by the constructor.
        /// </summary>
        private ILicensorService LicensorService { get; set; }
        
        /// <summary>
        /// Holds the callback that was registered when the current call started, so the finally
        /// block can restore it; each call overwrites it.
        /// </summary>
        private RemoteCertificateValidationCallback CertificateValidationCallback { get; set; }
        
        public LicensorServiceCertificateDecorator(ILicensorService licensor)
        {
            this.LicensorService = licensor;
        }

        /// <summary>
        /// Returns the inner service's status as is; if the inner call throws, the exception
        /// propagates after the callback has been restored.
        /// </summary>
        public ActivationStatus Activate(string license)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            var activationStatus = ActivationStatus.NotActivated;
            try
            {
                activationStatus = this.LicensorService.Activate(license);
            }
            finally
            {
                // Restoring in finally puts the caller's callback back whether the inner call
                // returns or throws; without it, an exception would leave the process-wide
                // callback cleared.
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return activationStatus;
        }

        /// <summary>
        /// Same save, clear, forward and restore steps as Activate, with the mailbox list passed on
        /// unchanged.
        /// </summary>
        public CheckMailboxResponse CheckMailboxes(string license, List<Guid> mailboxes)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            CheckMailboxResponse response = null;
            try
            {
                response = this.LicensorService.CheckMailboxes(license, mailboxes);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return response;
        }

        public CheckSPDatabaseResponse CheckSPDatabase(string license, Guid databaseId, ulong databaseSize)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            CheckSPDatabaseResponse response = null;
            try
            {
                response = this.LicensorService.CheckSPDatabase(license, databaseId, databaseSize);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return response;
        }

        public LicenseInformationResponse GetLicenseInformation(string license, LicenseInformationFlags flags)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            LicenseInformationResponse licenseInformationResponse = null;
            try
            {
                licenseInformationResponse = this.LicensorService.GetLicenseInformation(license, flags);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return licenseInformationResponse;
        }

        public Response HeartBeat(ClientInformation clientInformation)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            Response response = null;
            try
            {
                response = this.LicensorService.HeartBeat(clientInformation);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return response;
        }

        public RegisterMailboxResponse RegisterMailboxes(string license, List<Guid> mailboxes)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            RegisterMailboxResponse response = null;
            try
            {
                response = this.LicensorService.RegisterMailboxes(license, mailboxes);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return response;
        }

        /// <summary>
        /// Database registration and the size update below repeat the pattern, forwarding the
        /// database id and size as given.
        /// </summary>
        public RegisterSPDatabaseResponse RegisterSPDatabase(string license, Guid databaseId, ulong databaseSize)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            RegisterSPDatabaseResponse response = null;
            try
            {
                response = this.LicensorService.RegisterSPDatabase(license, databaseId, databaseSize);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return response;
        }
        public UpdateSPDatabaseSizeResponse UpdateSPDatabaseSize(string license, Guid databaseId, ulong newDatabaseSize)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            UpdateSPDatabaseSizeResponse response = null;
            try
            {
                response = this.LicensorService.UpdateSPDatabaseSize(license, databaseId, newDatabaseSize);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return response;
        }

        /// <summary>
        /// License requests follow the same pattern, so they too run with no custom callback in
        /// place.
        /// </summary>
        public RequestLicenseResponse RequestLicense(LicenseRequestData requestData)
        {
            KeepCurrentCrtificateValidationCallbackAndClearPolicy();

            RequestLicenseResponse response = null;
            try
            {
                response = this.LicensorService.RequestLicense(requestData);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }

            return response;
        }

        /// <summary>
        /// Copies the current callback into CertificateValidationCallback and clears the global one
        /// only if it was set. When none was set, the stored value is null, and the later restore
        /// writes null back, leaving the state as it was.
        /// </summary>
        private void KeepCurrentCrtificateValidationCallbackAndClearPolicy()
        {
            CertificateValidationCallback = ServicePointManager.ServerCertificateValidationCallback;
            if (CertificateValidationCallback != null)
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }
    }
}
