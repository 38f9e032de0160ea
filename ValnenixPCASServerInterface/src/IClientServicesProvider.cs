using System;
using System.Collections.Generic;

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// An interface for accessing PCAS services locally or on a PCAS server machine (abstraction layer).
    /// </summary>
    public interface IClientServicesProvider
    {
        /// <summary>
        /// Gets all service information in a string size holder for all services; the service list here is the information that controls what the client can do
        /// in the administration tool.
        /// </summary>
        /// <param name="availableOnly"></param>
        /// <param name="serviceList"></param>
        /// <returns></returns>
        bool GetServiceList(bool availableOnly, out List<ServiceInformation> serviceList);

        /// <summary>
        /// Given a service list, this command opens sessions for the listed service ids.
        /// </summary>
        /// <param name="serviceList"></param>
        /// <returns></returns>
        bool OpenServiceSessions(List<uint> serviceList, CommandObjectType commandObjectType);

        /// <summary>
        /// Allows the closing of a previously opened list of services.
        /// </summary>
        /// <returns></returns>
        bool CloseServiceSessions();

        /// <summary>
        /// Allows the calling of a service command on the service command interface.
        /// </summary>
        /// <param name="sessionNumber"></param>
        /// <param name="serviceCommand"></param> // PCAS command id
        /// <param name="commandParameters"></param>
        /// <param name="commandResults"></param>
        /// <returns></returns>
        bool DoServiceCommand(uint sessionNumber, uint serviceCommand, Object commandParameters, out Object commandResults);

        /// <summary>
        /// Renews connections from machine data in this object, so for example if the user changes, one can get back services based on the what that new user is granted.
        /// </summary>
        bool Renew();
    }

    /// <summary>
    /// Holds parameters for all PCAS commands.
    /// </summary>
    public interface ICommandParameters
    {
        /// <summary>
        /// Executes a PCAS command implemented by an implementing class.
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        Result Execute(UInt32 commandID, out object results);
    }
}
