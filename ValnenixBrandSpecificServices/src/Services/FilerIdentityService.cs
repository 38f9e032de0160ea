/*
 * Works out the filer's IP address and host name from the server stored in the ASUP preferences. A
 * DNS lookup fills in whichever of the two the setting does not give. Lookup failures are logged
 * and leave that half empty.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Valnenix.BrandSpecificServices.Preferences;
using Valnenix.BrandSpecificServices.Preferences.Asup;
using Valnenix.Diagnostics;
using System.Diagnostics;

namespace Valnenix.BrandSpecificServices.Services
{
    public class FilerIdentityService : IMachineIdentityService
    {
        private readonly IPreferencesService<PreferencesInfo> m_PreferenceInfo;
        private const string IpRegexPattern = @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";

        public FilerIdentityService(IPreferencesService<PreferencesInfo> preferenceInfo)
        {
            m_PreferenceInfo = preferenceInfo;
        }

        public MachineIdentity GetMachineIdentity()
        {
            // Preferences and DNS are read again on every call, and nothing is cached.
            PreferencesInfo preferences = m_PreferenceInfo.Load();
            if (IsIpv4Address(preferences.Server))
            {
                return new MachineIdentity
                {
                    IpAddress = preferences.Server,
                    HostName = GetHostNameFromIp(preferences.Server)
                };
            }

            // Anything that does not match, including the empty default server, is treated as a
            // host name. An empty server gives an empty host name and an empty IP.
            return new MachineIdentity
            {
                HostName = preferences.Server,
                IpAddress = GetIpFromHostName(preferences.Server)
            };
        }

        private bool IsIpv4Address(string address)
        {
            return Regex.IsMatch(address, IpRegexPattern);
        }

        private string GetIpFromHostName(string hostName)
        {
            if (string.IsNullOrEmpty(hostName))
            {
                return string.Empty;
            }

            try
            {
                // The first address returned may be IPv6. An empty result throws
                // IndexOutOfRangeException, which the catch turns into an empty string.
                var ipAddress = Dns.GetHostAddresses(hostName)[0];
                return ipAddress.ToString();
            }
            catch (Exception exception)
            {
                Logger.Write("Couldn't obtain ip address from hostname. Error: " + exception.Message, TraceLevel.Error);
                return string.Empty;
            }
        }

        private string GetHostNameFromIp(string ipAddress)
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                return string.Empty;
            }
            
            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(ipAddress);
                return hostEntry.HostName;
            }
            catch (Exception exception)
            {
                Logger.Write("Couldn't obtain hostname from ip address. Error: " + exception.Message, TraceLevel.Error);
                return string.Empty;
            }
        }
    }
}
