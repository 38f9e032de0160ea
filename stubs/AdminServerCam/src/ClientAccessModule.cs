// Stand-in for the admin server's client access module, the client side of the central license
// server connection. No such server runs here and none is contacted: there are no services and
// no sessions, and every command fails.
using System;
using System.Collections.Generic;
using Valnenix.PCAS.ServerInterface;

namespace Valnenix.AdminServer.Common.Cam
{
    public class ClientAccessModule : IClientServicesProvider
    {
        public bool GetServiceList(bool availableOnly, out List<ServiceInformation> serviceList)
        {
            serviceList = new List<ServiceInformation>();
            return false;
        }

        public bool OpenServiceSessions(List<uint> serviceList, CommandObjectType commandObjectType)
        {
            return false;
        }

        public bool CloseServiceSessions()
        {
            return false;
        }

        public bool DoServiceCommand(uint sessionNumber, uint serviceCommand, object commandParameters, out object commandResults)
        {
            commandResults = null;
            return false;
        }

        public bool Renew()
        {
            return false;
        }
    }
}
