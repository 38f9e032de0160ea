/*
 * Each service method wraps its one remote operation in a lambda and hands it to Call, which
 * builds a binding, a channel factory and a channel for that call alone, runs the operation and
 * then closes or aborts both. The only state shared between calls is the endpoint address fixed in
 * the constructor, so calls need no particular order and one failed call leaves nothing behind for
 * the next.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Valnenix.CLM.LicensorService;
using Valnenix.CLM.Properties;

namespace Valnenix.CLM
{
    /// <summary>
    /// WCF client of the online license service for one region. The address comes from the
    /// LicensorServiceAddress setting; each call opens its own channel and closes it afterwards.
    /// A call that can't reach the service throws the channel's CommunicationException (or
    /// TimeoutException) to the caller.
    /// </summary>
    internal class ServiceFacade : ILicensorService
    {
        private readonly EndpointAddress address;

        public ServiceFacade(ServerLocation location)
        {
            address = new EndpointAddress(string.Format(Settings.Default.LicensorServiceAddress, location));
        }

        public Uri Address
        {
            get { return address.Uri; }
        }

        private TResult Call<TResult>(Func<ILicensorService, TResult> operation)
        {
            // Transport security is used only when the address scheme is https; an http address
            // gets no security. Opening may take 30 seconds, and sending or receiving 60 seconds
            // each.
            var binding = new BasicHttpBinding(address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                OpenTimeout = TimeSpan.FromSeconds(30),
                SendTimeout = TimeSpan.FromSeconds(60),
                ReceiveTimeout = TimeSpan.FromSeconds(60)
            };
            var factory = new ChannelFactory<ILicensorService>(binding, address);
            var channel = factory.CreateChannel();
            var communicationObject = (ICommunicationObject)channel;
            try
            {
                TResult result = operation(channel);
                // Closing happens inside the try, so if Close itself throws, the catch aborts both
                // objects and the result is discarded.
                communicationObject.Close();
                factory.Close();
                return result;
            }
            catch
            {
                // Abort is used instead of Close because Close on a faulted channel throws again;
                // the original exception is rethrown with its stack kept.
                communicationObject.Abort();
                factory.Abort();
                throw;
            }
        }

        /// <summary>
        /// Every operation below passes its arguments unchanged through Call.
        /// </summary>
        public RequestLicenseResponse RequestLicense(LicenseRequestData requestData)
        {
            return Call(service => service.RequestLicense(requestData));
        }

        public ActivationStatus Activate(string license)
        {
            return Call(service => service.Activate(license));
        }

        public LicenseInformationResponse GetLicenseInformation(string license, LicenseInformationFlags flags)
        {
            return Call(service => service.GetLicenseInformation(license, flags));
        }

        public RegisterMailboxResponse RegisterMailboxes(string license, List<Guid> mailboxes)
        {
            return Call(service => service.RegisterMailboxes(license, mailboxes));
        }

        public CheckMailboxResponse CheckMailboxes(string license, List<Guid> mailboxes)
        {
            return Call(service => service.CheckMailboxes(license, mailboxes));
        }

        public RegisterSPDatabaseResponse RegisterSPDatabase(string license, Guid databaseId, ulong databaseSize)
        {
            return Call(service => service.RegisterSPDatabase(license, databaseId, databaseSize));
        }

        public CheckSPDatabaseResponse CheckSPDatabase(string license, Guid databaseId, ulong databaseSize)
        {
            return Call(service => service.CheckSPDatabase(license, databaseId, databaseSize));
        }

        public UpdateSPDatabaseSizeResponse UpdateSPDatabaseSize(string license, Guid databaseId, ulong newDatabaseSize)
        {
            return Call(service => service.UpdateSPDatabaseSize(license, databaseId, newDatabaseSize));
        }

        public Response HeartBeat(ClientInformation clientInformation)
        {
            return Call(service => service.HeartBeat(clientInformation));
        }
    }
}
