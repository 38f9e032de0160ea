/*
 * Opens keys under HKEY_LOCAL_MACHINE and reads or writes their values through advapi32, falling
 * back to Microsoft.Win32.RegistryKey once the native library or an entry point can't be loaded.
 * Callers open a key with one of the Open methods and pass the returned handle to GetRegistryData,
 * GetRegistryDataBinary or SetRegistryDataBinary. They then release it with RegCloseKey. A handle
 * is either a native HKEY or a made-up number that maps to a managed key in managedKeys. The
 * static useManagedRegistry flag decides which kind is used; once set it is never cleared.
 * UIntPtr.Zero from an Open method means the key could not be opened.
 */
namespace Valnenix.CLM.SharedTypes
{
    #region namespaces
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Text;
    using Microsoft.Win32;

    using Valnenix.Diagnostics;
    #endregion

    public static class RegistryNativeMethods
    {
        #region constants
        /// <summary>
        /// The read and write masks are RegistryRights values passed as the REGSAM access mask,
        /// OR'd with one of the WOW64 view flags below.
        /// </summary>
        public const int readKeyOption = (int)RegistryRights.ReadKey;
        public const int writeKeyOption = (int)RegistryRights.WriteKey;
        /// <summary>
        /// The WOW64 flags make the native open use the 64-bit or the 32-bit registry view,
        /// whatever the bitness of the current process.
        /// </summary>
        public const int wow6464KeyOption = 0x0100;
        public const int wow6432KeyOption = 0x0200;

        /// <summary>
        /// The predefined HKEY_LOCAL_MACHINE handle; every native open is relative to it.
        /// </summary>
        private static readonly UIntPtr hkeyLocalMachine = (UIntPtr)0x80000002;
        #endregion

        #region enums
        /// <summary>
        /// Numbers match the Win32 REG_* value type codes; this class only checks for REG_BINARY.
        /// </summary>
        enum RegistryType
        {
            REG_NONE = 0,
            REG_SZ = 1,
            REG_EXPAND_SZ = 2,
            REG_BINARY = 3,
            REG_DWORD = 4,
            REG_DWORD_BIG_ENDIAN = 5,
            REG_LINK = 6,
            REG_MULTI_SZ = 7
        }
        #endregion

        #region private functions

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int RegOpenKeyExW(UIntPtr hKey, string subKey, UInt32 options, int sam, out UIntPtr phkResult);

        /// <summary>
        /// CharSet.Unicode binds the wide entry point, so string data lands directly in the
        /// StringBuilder; lpcbData is a size in bytes.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, out UInt32 lpType,
            StringBuilder lpData, ref UInt32 lpcbData);

        /// <summary>
        /// Overload for raw bytes: a zero data pointer asks only for the value's type and size.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, out RegistryType lpType,
            IntPtr lpData, ref int lpcbData);

        /// <summary>
        /// The value name is marshalled as an ANSI string.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", SetLastError = true)]
        static extern uint RegSetValueEx(
            UIntPtr hKey,
            [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
            int Reserved, // Reserved, must be 0.
            RegistryType lpType,
            IntPtr lpData,
            int cbData);

        [DllImport("advapi32.dll", EntryPoint = "RegCloseKey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int NativeRegCloseKey(UIntPtr hKey);

        /// <summary>
        /// Set once advapi32 turns out not to be callable (no Win32 registry, e.g. Mono on Linux);
        /// from then on keys are opened through the managed registry, whose handles live in
        /// managedKeys.
        /// </summary>
        static bool useManagedRegistry;
        /// <summary>
        /// Maps each made-up handle to its open RegistryKey; every access locks on the dictionary
        /// itself.
        /// </summary>
        static readonly Dictionary<UIntPtr, RegistryKey> managedKeys = new Dictionary<UIntPtr, RegistryKey>();
        /// <summary>
        /// Handles are made by pre-incrementing this counter, so the first is 0x10001; none can be
        /// zero, which stays the failure signal.
        /// </summary>
        static uint lastManagedHandle = 0x10000;

        /// <summary>
        /// Only DllNotFoundException and EntryPointNotFoundException switch modes; a native call
        /// that runs but fails returns its own Win32 error code in result. sam carries access and
        /// view bits for the native call, openToWrite and view for the managed one.
        /// </summary>
        static UIntPtr OpenKey(string keyPath, int sam, bool openToWrite, RegistryView view, out int result)
        {
            UIntPtr regKeyHandle = UIntPtr.Zero;
            if (!useManagedRegistry)
            {
                try
                {
                    result = RegOpenKeyExW(hkeyLocalMachine, keyPath, 0, sam, out regKeyHandle);
                    return regKeyHandle;
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    // The switch is permanent, and this same call goes on to open the key through
                    // the managed registry.
                    useManagedRegistry = true;
                }
            }

            RegistryKey key = null;
            try
            {
                // Any exception here, such as denied access, is logged and reported like a missing
                // key.
                key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey(keyPath, openToWrite);
            }
            catch (Exception e)
            {
                Logger.Write($"OpenKey - managed registry refused '{keyPath}': {e.Message}", TraceLevel.Info);
            }

            // 2 is ERROR_FILE_NOT_FOUND, as the native call reports a missing key.
            result = key == null ? 2 : 0;
            if (key == null)
            {
                return UIntPtr.Zero;
            }

            // The lock keeps the counter increment and the insertion together, so two threads
            // can't be given the same handle.
            lock (managedKeys)
            {
                regKeyHandle = (UIntPtr)(++lastManagedHandle);
                managedKeys[regKeyHandle] = key;
            }
            return regKeyHandle;
        }

        /// <summary>
        /// Gives null for an unknown handle, including the zero a failed open returns, so the
        /// managed read paths return null instead of throwing.
        /// </summary>
        static RegistryKey ManagedKey(UIntPtr hKey)
        {
            lock (managedKeys)
            {
                RegistryKey key;
                return managedKeys.TryGetValue(hKey, out key) ? key : null;
            }
        }

        /// <summary>
        /// In managed mode the entry is removed before closing, so closing the same handle twice
        /// returns 6 the second time.
        /// </summary>
        public static int RegCloseKey(UIntPtr hKey)
        {
            if (!useManagedRegistry)
            {
                return NativeRegCloseKey(hKey);
            }

            RegistryKey key;
            lock (managedKeys)
            {
                if (!managedKeys.TryGetValue(hKey, out key))
                {
                    // ERROR_INVALID_HANDLE
                    return 6;
                }
                managedKeys.Remove(hKey);
            }
            // Closing happens outside the lock, so other threads aren't held up by it.
            key.Close();
            return 0;
        }
        #endregion

        #region public methods

        public static UIntPtr OpenRegistryKeyFor32BitApplication(string keyPath)
        {
            return OpenRegistryKeyFor32BitApplication(keyPath, false);
        }

        public static UIntPtr OpenRegistryKeyFor32BitApplication(string keyPath, bool openToWrite)
        {
            var keyOptions = readKeyOption;
            if (openToWrite)
            {
                // Write access replaces the read mask rather than being OR'd with it.
                keyOptions = writeKeyOption;
            }
            int result;
            // The native wow6432 flag and RegistryView.Registry32 both select the 32-bit view, so
            // each mode opens the same key.
            var regKeyHandle = OpenKey(keyPath, keyOptions | wow6432KeyOption, openToWrite, RegistryView.Registry32, out result);
            
            if (result != 0)
            {
                Logger.Write($"OpenRegistryKeyFor32BitApplication - Failed to open keyPath '{keyPath}'.  Error '{result}'", TraceLevel.Info);
            }

            // Any nonzero result gives UIntPtr.Zero, so callers only need to check for zero.
            if (result != 0)
            {
                return UIntPtr.Zero;
            }
            
            return regKeyHandle;
        }

        public static UIntPtr OpenRegistryKeyFor64BitApplication(string keyPath)
        {
            int result;
            // The 64-bit open always asks for read access; no write variant exists.
            var regKeyHandle = OpenKey(keyPath, readKeyOption | wow6464KeyOption, false, RegistryView.Registry64, out result);

            if (result != 0)
            {
                Logger.Write($"OpenRegistryKeyFor64BitApplication - Failed to open keyPath '{keyPath}'.  Error '{result}'", TraceLevel.Info);
            }           

            if (result != 0)
            {
                return UIntPtr.Zero;
            }

            return regKeyHandle;
        }

        public static string GetRegistryData(UIntPtr regKeyHandle, string regValue, int bufferSize)
        {
            UInt32 registryDataType;

            // In managed mode only a string shorter than bufferSize is returned, as in a
            // fixed-size buffer: with bufferSize 10, "abcdefghij" (length 10) gives null. A value
            // that isn't a string, such as a DWORD, also gives null.
            if (useManagedRegistry)
            {
                var text = ManagedKey(regKeyHandle)?.GetValue(regValue) as string;
                return text != null && text.Length < bufferSize ? text : null;
            }

            // The same number is the StringBuilder's capacity in characters and the byte count
            // passed to the native call. Data that doesn't fit makes the call return
            // ERROR_MORE_DATA, and the method returns null.
            var outData = new StringBuilder( bufferSize );
            var dataBufferSizeNeeeded = (UInt32) bufferSize;
            var result = RegQueryValueEx(regKeyHandle, regValue, 0, out registryDataType, outData, ref dataBufferSizeNeeeded);
            bool success = result == 0;

            if (result != 0)
            {
                Logger.Write($"GetRegistryData - Failed to read regValue '{regValue}'.  Error '{result}'", TraceLevel.Info);
            }

            if (!success)
            {
                return null;
            }

            return outData.ToString();
        }

        public static byte[] GetRegistryDataBinary(UIntPtr regKeyHandle, string regValue, int bufferSize)
        {
            RegistryType registryDataType = RegistryType.REG_NONE;

            if (useManagedRegistry)
            {
                // Only a REG_BINARY value comes back from the managed registry as byte[].
                return ManagedKey(regKeyHandle)?.GetValue(regValue) as byte[];
            }

            var dataBufferSizeNeeded = bufferSize;

            // First of two calls: with no buffer, Windows writes back the value's type and its
            // size in bytes. The bufferSize argument only sets the starting value of the size
            // variable.
            var result = RegQueryValueEx(regKeyHandle, regValue, 0, out registryDataType, IntPtr.Zero, ref dataBufferSizeNeeded);

            // Data compulated in the out value 'dataBufferSizeNeeded' is not always valid until after marshalling the call to get the data (where they data type is attained)
            // Call again with appropriate buffer size information
            // Note (when not using 'IntPtr.Zero' for the out data 'more data' information is not provided)
            if ((result == 0 || dataBufferSizeNeeded == 0) && registryDataType == RegistryType.REG_BINARY)
            {
                IntPtr dataBuffer = IntPtr.Zero;

                try
                {
                    // The buffer gets exactly the size reported by the first call; for a 16-byte
                    // value, 16 bytes are allocated, read and copied.
                    dataBuffer = Marshal.AllocHGlobal(dataBufferSizeNeeded);

                    result = RegQueryValueEx(regKeyHandle, regValue, 0, out registryDataType, dataBuffer, ref dataBufferSizeNeeded);
                    if (result == 0 || dataBufferSizeNeeded == 0)
                    {
                        // The array length comes from the size the second call wrote back, which
                        // is the number of bytes it actually stored.
                        byte[] managedBuffer = new byte[dataBufferSizeNeeded];

                        Marshal.Copy(dataBuffer, managedBuffer, 0, dataBufferSizeNeeded);

                        return managedBuffer;
                    }
                    else
                    {
                        Logger.Write($"GetRegistryDataBinary - Failed to read regValue '{regValue}'.  Error '{result}' and returned dataBufferSize '{dataBufferSizeNeeded}'", TraceLevel.Info);

                        return null;
                    }
                }
                finally
                {
                    // The unmanaged buffer is freed on both return paths and when an exception is
                    // thrown.
                    if (dataBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(dataBuffer);
                    }
                }
            }
            else
            {
                Logger.Write($"GetRegistryDataBinary - Failed to read regValue '{regValue}'.  Error '{result}'. Returned dataBufferSize '{dataBufferSizeNeeded}' and dataType is '{registryDataType}'", TraceLevel.Info);

                return null;
            }
        }

        /// <summary>
        /// Returns a Win32 code: 0 on success, or 6 for an unknown handle in managed mode.
        /// Exceptions from the managed SetValue propagate to the caller.
        /// </summary>
        public static uint SetRegistryDataBinary(UIntPtr regKeyHandle, string regValue, byte[] dataToSet)
        {
            IntPtr dataBuffer = IntPtr.Zero;

            if (useManagedRegistry)
            {
                var key = ManagedKey(regKeyHandle);
                if (key == null)
                {
                    return 6;
                }
                key.SetValue(regValue, dataToSet, RegistryValueKind.Binary);
                return 0;
            }

            try
            {
                // Marshal.SizeOf of a byte is 1, so the size equals the array length. Reading
                // element 0 means a null or empty array throws before any native call is made.
                int dataBufferSize = Marshal.SizeOf(dataToSet[0]) * dataToSet.Length;
                dataBuffer = Marshal.AllocHGlobal(dataBufferSize);
                Marshal.Copy(dataToSet, 0, dataBuffer, dataToSet.Length);

                return RegSetValueEx(
                    regKeyHandle,
                    regValue,
                    0,
                    RegistryType.REG_BINARY,
                    dataBuffer,
                    dataBufferSize);

            }
            finally
            {
                if (dataBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(dataBuffer);
                }
            }
        }

        public static Boolean Is64BitProcess
        {
            get
            {
                // A pointer size of 8 bytes means the process runs as 64-bit.
                return IntPtr.Size == 8;
            }
        }

        #endregion
    }
}
