/*
 * Returns the first IPv4 address listed in this machine's own DNS host entry, skipping IPv6 ones.
 * With none found, it returns a fixed message in place of an address.
 */
using System.Net;
using System.Net.Sockets;

namespace Valnenix.BrandSpecificServices.Services
{
    public class LocalIpGetter : IIpGetter
    {
        public string GetIpString()
        {
            var iPHostEntry = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ipAddress in iPHostEntry.AddressList)
            {
                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ipAddress.ToString();
                }
            }
            return "Couldn't obtain local IP address.";
        }
    }
}
