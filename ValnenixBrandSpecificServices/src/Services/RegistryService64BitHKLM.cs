/*
 * Implements the registry service through native calls on a raw key handle. RegistryServiceFactory
 * picks it for a 64-bit process given the local machine root. Only byte arrays can be written or
 * read; deleting and counting throw NotSupportedException. Every opened handle is closed in a
 * finally block.
 */
using System;
using System.Diagnostics;
using Valnenix.CLM.SharedTypes;

namespace Valnenix.BrandSpecificServices.Services
{
    public class RegistryService64BitHKLM : IRegistryService
    {
        private readonly string _registryRootPath;
        
        public RegistryService64BitHKLM(string registryPath)
        {
            _registryRootPath = registryPath;
        }
        public void SaveData(string valueName, object data)
        {
            // Any other payload, including null, is rejected before a key is opened.
            if (!(data is byte[]))
            {
                throw new InvalidOperationException("RegistryService64BitHKLM.SaveData only supports writting byte[]");
            }

            UIntPtr hKey = UIntPtr.Zero;

            try
            {
                hKey = RegistryNativeMethods.OpenRegistryKeyFor32BitApplication(_registryRootPath, true);
                // A zero handle means the open failed. The method returns without writing and
                // without telling the caller.
                if (hKey == UIntPtr.Zero)
                {
                    Diagnostics.Logger.Write("Failed to OpenRegistryKeyFor32BitApplication", TraceLevel.Error);
                    return;
                }

                uint err = RegistryNativeMethods.SetRegistryDataBinary(hKey, valueName, (byte[])data);
                // A nonzero status from the native write is logged with the value name and code,
                // not thrown.
                if (err != 0)
                {
                    Diagnostics.Logger.Write(string.Format("Failed to write to {0}.  Err: {1}", valueName, err), TraceLevel.Error);
                }
            }
            finally
            {
                if (hKey != UIntPtr.Zero)
                {
                    RegistryNativeMethods.RegCloseKey(hKey);
                }
            }
        }

        public void DeleteData(string valueName)
        {
            throw new NotSupportedException("RegistryService64BitHKLM does not support DeleteData");
        }

        public int CountValues()
        {
            throw new NotSupportedException("RegistryService64BitHKLM does not support CountValues");
        }

        public T ReadData<T>(string valueName)
        {
            UIntPtr hKey = UIntPtr.Zero;

            try
            {
                hKey = RegistryNativeMethods.OpenRegistryKeyFor32BitApplication(_registryRootPath);
                if (hKey == UIntPtr.Zero)
                {
                    Diagnostics.Logger.Write("Failed to OpenRegistryKeyFor32BitApplication", TraceLevel.Error);
                    // A key that cannot be opened and absent data both yield default(T), which is
                    // null for byte[].
                    return default(T);
                }

                byte[] data = RegistryNativeMethods.GetRegistryDataBinary(hKey, valueName, 1024);
                if (data != null)
                {
                    // The double cast succeeds only for T of byte[] or a reference type it
                    // converts to, such as object. Any other T throws InvalidCastException.
                    return (T)(object)data;
                }
                return default(T);
            }
            finally
            {
                if (hKey != UIntPtr.Zero)
                {
                    RegistryNativeMethods.RegCloseKey(hKey);
                }
            }
        }
    }
}
