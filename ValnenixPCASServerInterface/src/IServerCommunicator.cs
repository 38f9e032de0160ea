using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// Interface for server communication but with the support of the audit logging mechanism and other common refereneces used throughout the server/client, provides a heavy handed error reporting
    /// model, you should never use the interface with a null return value in any return object because process failures should always be detailed.
    /// </summary>
    public interface IServerCommunicator
    {
        /// <summary>
        /// Used to indicate that processing failed in a way that is unhandled or badly error handled.
        /// </summary>
        /// <param name="fatalProcessingErrorMessage"></param>
        void NotifyOfFatalProcessingError(String fatalProcessingErrorMessage);

        /// <summary>
        /// Raise to take a reference to a command object, the object on the server that allows you to call plugin specific operations on this server.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="applicationName"></param>
        /// <param name="result"></param>
        /// <returns>The null object if not successful.</returns>
        IServiceCommandModuleObject GetServiceCommandObject(String serviceName, String applicationName, out Result result);

        /// <summary>
        /// Call to write to a servers audit log.
        /// </summary>
        /// <param name="serviceName">Name of the calling service plugin.</param>
        /// <param name="message">A reference message.</param>
        void WriteEntryToServerAuditLog(string serviceName, string message);

        /// <summary>
        /// Call to get the name of the application running on the server this 
        /// object is in.
        /// </summary>
        /// <returns></returns>
        String ServerApplicationName();

        /// <summary>
        /// The setup parameters put this prefix at the start of the audit log path, followed by
        /// "_".
        /// </summary>
        String AuditPathPrefix { get; }
    }

    /// <summary>
    /// This interface exposes all the server behaviour for command objects.
    /// </summary>
    public interface IServiceCommandModuleObject
    {
        /// <summary>
        /// Performs a command on the service module.
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="commandParameters"></param>
        /// <param name="commandResults"></param>
        /// <param name="retryCount"></param>
        Result DoCommand(UInt32 commandID, Object commandParameters, out Object commandResults, UInt32 retryCount);

        /// <summary>
        /// Call to connect a client to the command object.
        /// </summary>
        /// <param name="clientInfo"></param>
        /// <returns></returns>
        Result Connect(ClientInfo clientInfo);

        /// <summary>
        /// Call to disconnect from the remote server or local object.
        /// </summary>
        /// <param name="disconnectWasDirty"></param>
        /// <returns></returns>
        Result Disconnect(Boolean disconnectWasDirty);
    }

    /// <summary>
    /// Methods for performing service operations (nonblocking) calls with the protocol contract.
    /// </summary>
    public interface ISessionCommandObject
    {
        /// <summary>
        /// Call to do any command on the interface after connect.
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="commandParameters"></param>
        /// <param name="commandResults"></param>
        /// <returns></returns>
        Boolean DoServiceCommand(UInt32 commandID, Object commandParameters, out Object commandResults);

        /// <summary>
        /// The connection address to connect to.
        /// </summary>
        String ConnectionAddress { get; }

        /// <summary>
        /// The port number to connect to.
        /// </summary>
        UInt16 ConnectionPort { get; }
    }

    /// <summary>
    /// Provides commands that can be performed through the PCAS provider class.
    /// </summary>
    public interface IServiceProvider : IDisposable
    {
        /// <summary>
        /// Gets the lists of services on the server matching the nominated criteria.
        /// </summary>
        /// <param name="availableOnly"></param>
        /// <returns></returns>
        Pair GetServiceList(Boolean availableOnly);

        /// <summary>
        /// Opens a service to be used by the client session.
        /// </summary>
        /// <param name="serviceList"></param>
        /// <returns></returns>
        Pair OpenServiceSessions(List<UInt32> serviceList, CommandObjectType commandObjectType);

        /// <summary>
        /// Call to close sessions.
        /// </summary>
        /// <param name="serviceList"></param>
        /// <returns></returns>
        void CloseServiceSessions(List<ServiceSessionInformation> serviceList);

        /// <summary>
        /// Call to do a service command in the module object.
        /// </summary>
        Pair DoServiceCommand(UInt32 sessionHandle, UInt32 serviceCommand, Object commandParameters, UInt32 retryCount);

        /// <summary>
        /// Renews server response connections made after a connect.
        /// </summary>
        void Renew();

        /// <summary>
        /// Disconnect is declared alongside Dispose from IDisposable, so callers can end the
        /// connection either way.
        /// </summary>
        void Disconnect();

        string MachineName { get; }
    }
}
