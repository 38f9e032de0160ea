/*
 * Reports the ProductName value from the Windows NT CurrentVersion key, opened read-only. A
 * missing key yields a fixed message, and a missing value yields null.
 */
using Microsoft.Win32;

namespace Valnenix.BrandSpecificServices.Services
{
    public class WindowsVersionGetter : ISystemVersionGetter
    {
        public string GetSystemVersion()
        {
            using (RegistryKey localMachineWindowsNt = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
            {
                if (localMachineWindowsNt == null)
                {
                    return "Could not determine OS version.";
                }

                return (string)localMachineWindowsNt.GetValue("ProductName");
            }
        }
    }
}
