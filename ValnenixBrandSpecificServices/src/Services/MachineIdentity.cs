/*
 * IP address and host name pair; a default value holds null in both.
 */
namespace Valnenix.BrandSpecificServices.Services
{
    public struct MachineIdentity
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
    }
}
